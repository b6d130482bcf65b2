/*
 * Shows a list of options bound to the shared form view model, loads them through LoadAsync and
 * logs the load. Tapping an item makes it the only selected option, logs the choice, then moves
 * the form to its next step, even when handling the tap throws.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GaragemEstudoView : ContentView, ILoadDataAsync {
        /// <summary>
        /// Shared form view model that is also the BindingContext, so the XAML binds to the same
        /// instance this code changes.
        /// </summary>
        readonly FormularioAutoPageViewModel _viewModel;

        public GaragemEstudoView(FormularioAutoPageViewModel viewModel) {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
        }

        /// <summary>
        /// Awaits option loading before logging, so the analytics event fires only after a
        /// successful load; a failure reaches the caller.
        /// </summary>
        public async Task LoadAsync() {
            await _viewModel.SeguroViewModel.GetOpcoesGaragemEstudo();

            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo(
                $"Carregou as Opções do Campo Garagem Estudo",
                new Dictionary<string, string> {
                    { "Tela", "GaragemEstudoView" },
                    { "Evento", "LoadAsync" }
                });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e) {
            // Taps are ignored while GaragemEstudo is null or while an earlier tap is still being
            // handled.
            if(_viewModel.SeguroViewModel.GaragemEstudo == null || _viewModel.SeguroViewModel.IsBusy) return;

            try {
                _viewModel.SeguroViewModel.IsBusy = true;

                // ToList forces the deferred Select to run; without it no option would be cleared.
                _viewModel.SeguroViewModel.OpcoesGaragemEstudo.Select(
                    c => {
                        c.IsSelected = false;
                        return c;
                    }).ToList();

                // An item of another type throws here; the catch reports it and the finally block
                // still advances.
                var opcaoEscolhida = (ChaveValorViewModel)e.Item;

                if(opcaoEscolhida != null) {
                    opcaoEscolhida.IsSelected = true;
                }

                DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo(
                    $"Selecionou a Garagem Estudo",
                    new Dictionary<string, string> {
                    { "Tela", "GaragemEstudoView" },
                    { "Evento", "ItemsListView_ItemTapped" },
                    { "OpcaoEscolhida", opcaoEscolhida?.Key + "-" + opcaoEscolhida?.Value + "-" + opcaoEscolhida?.Descricao }
                    });
            }
            catch(Exception exception) {
                DependencyService.Get<Services.Interfaces.IErrorService>().TrackError(exception, $"Erro Selecionando Garagem Estudo");
            }
            finally {
                _viewModel.SeguroViewModel.IsBusy = false;
                // Busy is cleared before awaiting NextStep, so taps are accepted again during the
                // transition.
                await _viewModel.NextStep();
            }
        }
    }
}
