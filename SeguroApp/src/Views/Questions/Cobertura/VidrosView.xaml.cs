/*
 * Shows the glass-coverage options for a customized coverage flow and forwards the chosen one to
 * the shared CoberturaCustomizadaPageViewModel. LoadAsync fills the options through
 * GetOpcoesVidros before logging to analytics. A tap clears every option's selection, marks the
 * tapped one, logs the choice and immediately advances with NextStep.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SeguroApp.ViewModels;

namespace SeguroApp.Views.Questions.Cobertura
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VidrosView : ContentView, ILoadDataAsync
    {
        private readonly CoberturaCustomizadaPageViewModel _viewModel;
        public VidrosView(CoberturaCustomizadaPageViewModel viewModel)
        {           
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.GetOpcoesVidros();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Vidros", new()
            {
                { "Tela", "VidrosView" },
                { "Evento", "LoadAsync" },
            });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            // ToList forces the lazy Select to run; without it no IsSelected flag would be
            // cleared, leaving several options selected.
            _viewModel.OpcoesVidros.Select(c => { c.IsSelected = false; return c; }).ToList();
            // A null item gives null, but an item of another type throws InvalidCastException
            // inside this async void handler.
            var chaveValor = (SeguroApp.ViewModels.Formularios.ChaveValorViewModel)e.Item;
            if (chaveValor != null)
            {
                chaveValor.IsSelected = true;
            }

            // With a null item each null-conditional part becomes empty, so the logged value is
            // "--".
            DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o Vidro", new()
            {
                { "Tela", "VidrosView" },
                { "Evento", "ItemsListView_ItemTapped" },
                { "OpcaoEscolhida", chaveValor?.Key + "-" + chaveValor?.Value + "-" + chaveValor?.Descricao },
            });

           
            await _viewModel.NextStep();

        }
               
        private async void OpenGenericModal(object sender, EventArgs e)
        {
            await this.Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", "Esse dado é necessário para que a seguradora nos retorne com a precificação adequada as informações prestadas e para que possamos nos comunicar com você, lhe enviando os orçamentos, propostas, documentações pertinentes a suas solicitações, bem como, lhe ajudar com eventuais dúvidas."));
        }

    }
}
