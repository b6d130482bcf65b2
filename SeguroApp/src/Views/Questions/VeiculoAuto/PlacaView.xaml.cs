/*
 * Handles the step of the vehicle form where the license plate is entered, bound to the shared
 * form view model. When the step starts, Initialize sets VeiculoViewModel.IsEnabled from whether
 * the stored Placa passes ValidaPlaca, then focuses the entry. OnFinished removes focus from the
 * entry. Both methods log an analytics event and return at once with a completed task. Two
 * handlers open modal help pages about the plate, and a tap handler moves focus back to the entry.
 */
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PerfilApi.Domain.Validator;

namespace SeguroApp.Views.Questions.VeiculoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlacaView : ContentView, IInitializeView, IFinishedView
    {
        private readonly FormularioAutoPageViewModel _viewModel;
        public PlacaView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }
        public Task Initialize()
        {
            var placa = _viewModel.VeiculoViewModel.Placa;
            // A plate already held in the view model, for example one typed on an earlier visit to
            // this step, sets IsEnabled to true when it validates.
            _viewModel.VeiculoViewModel.IsEnabled = ValidaPlaca.IsValid(placa);
            txtPlaca.Focus();

            DependencyService.Get<IAnalyticsService>()
                .TrackInfo("Entrou no Campo Placa", new()
                {
                    { "Tela", "PlacaView" },
                    { "Evento", "Initialize" }
                });
            
            // Nothing here is awaited, so a completed task is returned to meet the interface.
            return Task.CompletedTask;
        }
        public Task OnFinished()
        {
            txtPlaca.Unfocus();

            DependencyService.Get<IAnalyticsService>()
                .TrackInfo("Saiu do Campo Placa", new()
                {
                    { "Tela", "PlacaView" },
                    { "Evento", "OnFinished" }
                });

            return Task.CompletedTask;
        }

        private async void OpenHelpModal(object sender, EventArgs e)
        {
            // The modal is pushed on this view's Navigation and explains that the plate is
            // optional.
            await Navigation.PushModalAsync(new HelpModalPage(
                "Por que tenho que informar a Placa?",
                "A placa é opcional. Informando a placa podemos encontrar mais seguradoras para seu veículo."));
        }

        private async void OpenLGPDModal(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage(
                "Como o Buscador seguros irá usar a Placa?",
                "Usaremos a Placa do seu veículo única e exclusivamente para cotação, transmissão e renovação do seu seguro."));
        }

        private void SetFocusOnTapped(object sender, EventArgs e)
        {
            // Focus is requested only when the entry does not already have it.
            if (!txtPlaca.IsFocused)
            {
                txtPlaca.Focus();
            }
        }
    }
}
