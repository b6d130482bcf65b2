/*
 * Checkout step for the RENAVAM value, entered through the txtCepCobranca entry. Initialize sets
 * the shared IsEnabled flag from ValidaRENAVAM's check of the view model's current Renavam, logs
 * analytics, fires a background conversion metric, and then focuses the entry. OnFinished
 * unfocuses the entry and reports the exit the same way. Both return a completed task at once, so
 * callers never wait for the metric.
 */
using System;
using System.Threading.Tasks;
using PerfilApi.Domain.Validator;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    
    public partial class RenavamView : ContentView, IInitializeView, IFinishedView
    {
        private readonly CheckoutPageViewModel _viewModel;

        public RenavamView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {

            var renavam = _viewModel.Renavam;
            // This is evaluated on entry, before any edit, so a RENAVAM already held by the view
            // model sets IsEnabled to its validation result straight away.
            _viewModel.IsEnabled = ValidaRENAVAM.IsValid(renavam);

            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Entrou no Campo RENAVAM", new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "CepCobrancaView" }, { "Evento", "Initialize" } });

            _ = Task.Run(() =>
            {
                return _viewModel.SendMetricaConversao("Entrou no Campo RENAVAM");
            });

            txtCepCobranca.Focus();
            return Task.CompletedTask;
        }

      

        public Task OnFinished()
        {
            txtCepCobranca.Unfocus();

            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Saiu do Campo CEP Cobrança", new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "CepCobrancaView" }, { "Evento", "OnFinished" } });

            // As on entry, the exit metric is started and not awaited; OnFinished returns before
            // it finishes.
            _ = Task.Run(() =>
            {
                return _viewModel.SendMetricaConversao("Saiu do Campo RENAVAM");
            });
            return Task.CompletedTask;
        }


        /// <summary>
        /// Tap handler that gives txtCepCobranca focus only when it does not already have it.
        /// </summary>
        void SetFocusOnTapped(object sender, EventArgs e)
        {
            //Focus Entry When Tapped
            if (!txtCepCobranca.IsFocused)
            {
                txtCepCobranca.Focus();
            }
        }

        async void OpenGenericModal(object sender, EventArgs e)
        {
            // Opens the help modal; the await finishes when the page has been pushed, not when it
            // is closed.
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", "Esse dado é necessário para efetuar o pagamento junto a seguradora sem interferência humana. Os dados são criptografados e não solicitamos confirmações por outro meio que não seja o aplicativo ou o whatsapp oficial do Portal Exemplo. "));
        }
    }
}
