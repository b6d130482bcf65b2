/*
 * Drives an agency-number step of the checkout flow, bound to a CheckoutPageViewModel supplied by
 * the caller. Initialize enables continuation only if the current Agencia value passes
 * ValidaAgencia, focuses the txtNome entry and records entry to analytics and a conversion metric.
 * OnFinished removes focus and records exit the same way.
 */
using SeguroApp.Infrastructure.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PerfilApi.Domain.Validator;
using SeguroApp.ViewModels.Formularios;
using SeguroApp.Services.Interfaces;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgenciaView : ContentView, IInitializeView, IFinishedView
    {
        private readonly CheckoutPageViewModel _viewModel;
        public AgenciaView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            var value = _viewModel.Agencia;
            // Re-checks the stored value so that returning to this step with a valid agency leaves
            // the control enabled without retyping.
            _viewModel.IsEnabled = ValidaAgencia.IsValid(value);
            txtNome.Focus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo Agencia", new()
            {
                { "Tela", "NomeView" },
                { "Evento", "Initialize" },
            });

            // The metric call is started but not awaited, so Initialize completes at once and the
            // call's failures never reach the caller.
            Task.Run(() => _viewModel.SendMetricaConversao("Entrou no Campo Agencia"));
            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            txtNome.Unfocus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo Agencia", new()
            {
                { "Tela", "NomeView" },
                { "Evento", "OnFinished" },
            });

            Task.Run(() => _viewModel.SendMetricaConversao("Saiu do Campo Agencia"));
            return Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, EventArgs e)
        {
            // Calling Focus only when unfocused avoids re-triggering focus handling on repeated
            // taps.
            if (!txtNome.IsFocused)
            {
                txtNome.Focus();
            }
        }

        private async void OpenGenericModal(object sender, EventArgs e)
        {
            await this.Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", $"Esse dado é necessário para efetuar o pagamento junto a seguradora sem interferência humana. Os dados são criptografados e não solicitamos confirmações por outro meio que não seja o aplicativo ou o whatsapp oficial da Corretora Exemplo. "));
        }


    }
}
