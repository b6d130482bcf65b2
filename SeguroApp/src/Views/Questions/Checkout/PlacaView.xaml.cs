/*
 * Checkout step for the Placa value, edited through txtPlaca, with two help modals. On entry,
 * Initialize sets the shared IsEnabled flag from ValidaPlaca's check of the current Placa and
 * focuses the entry; OnFinished removes focus. Each hook logs an analytics event, fires a
 * conversion metric in the background, and returns an already completed task.
 */
using System;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PerfilApi.Domain.Validator;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    
    public partial class PlacaView : ContentView, IInitializeView, IFinishedView
    {
        private readonly CheckoutPageViewModel _viewModel;

        public PlacaView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
          

        }

        public Task Initialize()
        {
            var placa = _viewModel.Placa;
            // This is checked before any typing, so a plate already stored on the view model sets
            // IsEnabled to ValidaPlaca's result as soon as the step opens.
            _viewModel.IsEnabled = ValidaPlaca.IsValid(placa);
            txtPlaca.Focus();

            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Entrou no Campo Placa", new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "PlacaView" }, { "Evento", "Initialize" } });

            // The metric runs on the thread pool and is not awaited, so Initialize returns without
            // waiting for the send to finish.
            _ = Task.Run(() =>
            {
                return _viewModel.SendMetricaConversao("Entrou no Campo Placa");
            });

            return Task.CompletedTask;
        }
        public Task OnFinished()
        {
            txtPlaca.Unfocus();

            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Saiu do Campo Placa", new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "PlacaView" }, { "Evento", "OnFinished" } });
            _ = Task.Run(() =>
            {
                return _viewModel.SendMetricaConversao("Saiu do Campo Placa");
            });
            return Task.CompletedTask;
        }

        async void OpenHelpModal(object sender, EventArgs e)
        {
            // The await returns once the modal is pushed. The two help handlers differ only in the
            // title and text passed to HelpModalPage.
            await Navigation.PushModalAsync(new HelpModalPage("Por que tenho que informar a Placa?", "A placa é obrigatória para fazer a transmissão do seu seguro."));
        }

        async void OpenLGPDModal(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage("Como o Portal Exemplo irá usar a Placa?", "Usaremos a Placa do seu veículo única e exclusivamente para cotação, transmissão e renovação do seu seguro."));
        }

        /// <summary>
        /// Tapping the surrounding area moves focus to txtPlaca; Focus is skipped if the entry
        /// already has it.
        /// </summary>
        void SetFocusOnTapped(object sender, EventArgs e)
        {
            //Focus Entry When Tapped
            if (!txtPlaca.IsFocused)
            {
                txtPlaca.Focus();
            }
        }

    }
}
