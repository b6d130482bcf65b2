/*
 * Shows the reduced-deductible options of a view model supplied by the caller. LoadAsync fetches
 * the options through that view model and logs an analytics event once they are loaded. Tapping an
 * item makes it the only selected option, logs the choice and moves the flow on through NextStep.
 * The help handler opens a modal with a fixed explanation text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Cobertura
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FranquiaReduzidaView : ContentView, ILoadDataAsync
    {
        /// <summary>
        /// The same instance is the BindingContext, so changes to option flags made here show in
        /// the bound list.
        /// </summary>
        private readonly CoberturaCustomizadaPageViewModel _viewModel;

        public FranquiaReduzidaView(CoberturaCustomizadaPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
        }

        /// <summary>
        /// The analytics event is logged only after GetOpcoesFranquiaReduzida completes; if that
        /// call throws, nothing is tracked.
        /// </summary>
        public async Task LoadAsync()
        {
            await _viewModel.GetOpcoesFranquiaReduzida();
            
            DependencyService.Get<Services.Interfaces.IAnalyticsService>()
                .TrackInfo("Carregou as Opções do Campo Franquia Reduzida",
                    new System.Collections.Generic.Dictionary<string, string>()
                    {
                        ["Tela"] = "FranquiaReduzidaView",
                        ["Evento"] = "LoadAsync",
                    });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // ToList forces the deferred Select to run, so every option has IsSelected cleared
            // before the tapped one is set.
            _viewModel.OpcoesFranquiaReduzida.Select(c =>
            {
                c.IsSelected = false;
                return c;
            }).ToList();
            // If the tapped item is not a ChaveValorViewModel, no option stays selected and the
            // logged choice is "--", since null parts interpolate as empty.
            var chave = e.Item as ChaveValorViewModel;
            if (chave != null)
                chave!.IsSelected = true;

            DependencyService.Get<Services.Interfaces.IAnalyticsService>()
                .TrackInfo("Selecionou o Franquia Reduzida",
                    new System.Collections.Generic.Dictionary<string, string>()
                    {
                        ["Tela"] = "FranquiaReduzidaView",
                        ["Evento"] = "ItemsListView_ItemTapped",
                        ["OpcaoEscolhida"] = $"{chave?.Key}-{chave?.Value}-{chave?.Descricao}"
                    });
            
            // NextStep runs even when no option ended up selected.
            await _viewModel.NextStep();
        }

        private async void OpenGenericModal(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?",
                "Esse dado é necessário para que a seguradora nos retorne com a precificação adequada as informações prestadas e para que possamos nos comunicar com você, lhe enviando os orçamentos, propostas, documentações pertinentes a suas solicitações, bem como, lhe ajudar com eventuais dúvidas."));
        }
    }

}
