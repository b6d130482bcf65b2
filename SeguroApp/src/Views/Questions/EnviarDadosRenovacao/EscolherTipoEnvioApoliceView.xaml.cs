/*
 * Handles the renewal-data step where the user picks how to send the policy. LoadAsync awaits the
 * view model's option loading and then logs it. Tapping an option clears the selection on every
 * option, marks the tapped one, logs the choice, and then branches on the view model's
 * TipoEnvioApolice.Key. "TirarFoto" starts a photo, "EscolherGaleria" opens the gallery, and any
 * other key advances with NextStep. ChangeStep uses the same key to return a flag for each of
 * three later views.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.EnviarDadosRenovacao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EscolherTipoEnvioApoliceView : ContentView, ILoadDataAsync, IChangeStep
    {
        private readonly EnviarDadosRenovacaoPageViewModel _viewModel;
        public EscolherTipoEnvioApoliceView(EnviarDadosRenovacaoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public IDictionary<Type, bool> ChangeStep()
        {
            // Each branch adds the same three view types, so the map always holds exactly three
            // entries.
            var dict = new Dictionary<Type, bool>();
            // For "TirarFoto" the result is ApoliceView false, CodigoCIView false and
            // DocumentoApoliceView true. Any other key, including an unknown one, inverts all
            // three flags.
            if (_viewModel.TipoEnvioApolice.Key == "TirarFoto" || _viewModel.TipoEnvioApolice.Key == "EscolherGaleria")
            {
                dict.Add(typeof(ApoliceView), false);
                dict.Add(typeof(CodigoCIView), false);
                dict.Add(typeof(DocumentoApoliceView), true);
            }
            else
            {
                dict.Add(typeof(ApoliceView), true);
                dict.Add(typeof(CodigoCIView), true);
                dict.Add(typeof(DocumentoApoliceView), false);
            }
            return dict;
        }

        public async Task LoadAsync()
        {
            // The analytics event is sent only after the options finish loading. If loading
            // throws, nothing is logged.
            await _viewModel.GetOpcoesTipoApolice();
            var insights = DependencyService.Get<IAnalyticsService>();
            insights.TrackInfo("Carregou as Opções de Tipo Envio de Apólice", new Dictionary<string, string> { { "Tela", nameof(EscolherTipoEnvioApoliceView) }, { "Evento", nameof(LoadAsync) } });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // ToList forces the deferred Select to run. Without it, the lambda that clears
            // IsSelected would never execute.
            _viewModel.OpcoesTipoEnvioApolice.Select(c => { c.IsSelected = false; return c; }).ToList();
            var item = (ChaveValorViewModel)e.Item;
            if (item != null)
                item.IsSelected = true;
            var insights = DependencyService.Get<IAnalyticsService>();
            // When item is null, the interpolated value is "--".
            insights.TrackInfo("Selecionou o Tipo Envio de Apólice", new Dictionary<string, string> { { "Tela", nameof(EscolherTipoEnvioApoliceView) }, { "Evento", nameof(ItemsListView_ItemTapped) }, { "OpcaoEscolhida", $"{item?.Key}-{item?.Value}-{item?.Descricao}" } });
            // Branches on TipoEnvioApolice rather than the tapped item. The photo and gallery
            // paths return without calling NextStep.
            if (_viewModel.TipoEnvioApolice.Key == "TirarFoto")
            {
                await _viewModel.TirarFoto();
                return;
            }
            else if (_viewModel.TipoEnvioApolice.Key == "EscolherGaleria")
            {
                await _viewModel.EscolherFoto();
                return;
            }
            await _viewModel.NextStep();
        }
    }
}
