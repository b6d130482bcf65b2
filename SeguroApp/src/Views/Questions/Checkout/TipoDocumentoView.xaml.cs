/*
 * Handles the checkout step where the user picks a document type. LoadAsync fills the options
 * through the shared view model and logs analytics. A tap marks one option as selected and moves
 * the flow forward. ChangeStep then updates the view model's fields for the chosen key and maps
 * NacionalidadeView to a flag that is true only for "Classe".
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

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TipoDocumentoView : ContentView, ILoadDataAsync, IChangeStep
    {
        private readonly CheckoutPageViewModel _viewModel;

        public TipoDocumentoView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            // The same view model is both the XAML binding source and the state read by ChangeStep
            // and the tap handler.
            BindingContext = _viewModel = viewModel;
        }

        public IDictionary<Type, bool> ChangeStep()
        {
            var next = new Dictionary<Type, bool>();

            // Any key other than the three listed returns an empty dictionary; TipoDocumento must
            // not be null here.
            if (_viewModel.TipoDocumento.Key == "RNE")
            {
                _viewModel.AlteraCamposRNE();
                next.Add(typeof(NacionalidadeView), false);
            }
            else if (_viewModel.TipoDocumento.Key == "RG")
            {
                _viewModel.AlteraCamposRG();
                next.Add(typeof(NacionalidadeView), false);
            }
            else if (_viewModel.TipoDocumento.Key == "Classe")
            {
                _viewModel.AlteraCamposClasse();
                next.Add(typeof(NacionalidadeView), true);
            }

            return next;
        }

        public async Task LoadAsync()
        {
            await _viewModel.GetOpcoesTipoDocumento();

            // Fire-and-forget: if Chave isn't a valid GUID, Guid.Parse throws inside the task and
            // the caller never sees it.
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Entrou em Documento Segurado", _viewModel.Cotacao.PerfilId, Guid.Parse(_viewModel.Cotacao.Chave)));

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções de Tipo de Documento", new Dictionary<string, string>
            {
                { "Tela", "TipoDocumentoView" },
                { "Evento", "LoadAsync" }
            });

            _ = Task.Run(() => _viewModel.SendMetricaConversao("Carregou as Opções de Tipo de Documento"));
        }


        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // ToList forces the lazy Select to run, so every option is cleared before the tapped
            // one is marked.
            _viewModel.OpcoesTipoDocumento.Select(c => { c.IsSelected = false; return c; }).ToList();

            if (e.Item is ChaveValorViewModel item)
            {
                item.IsSelected = true;

                _ = Task.Run(() => _viewModel.SendMetricaConversao("Selecionou o Tipo de Documento"));
            }

            // Runs even when the tapped item is not a ChaveValorViewModel.
            await _viewModel.NextStep();
        }
    }
}
