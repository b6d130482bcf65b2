/*
 * Forms one checkout step that collects a document value into the shared CheckoutPageViewModel
 * used as the binding context. Initialize and OnFinished act as the step's entry and exit hooks.
 * On entry, the step is enabled from validation of the value already held and the input field is
 * focused. On exit, the field loses focus. Both hooks log an analytics event and start a
 * conversion metric without waiting for it.
 */
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using PerfilApi.Domain.Validator;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Infrastructure.Renderers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentoView : ContentView, IInitializeView, IFinishedView
    {
        private readonly CheckoutPageViewModel _viewModel;

        public DocumentoView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            var documento = _viewModel.Documento;

            // Validates the value already in the view model, so a previously filled valid document
            // leaves the step enabled as soon as it opens.
            _viewModel.IsEnabled = ValidaDocumento.IsValid(documento);
            txtNome.Focus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo Documento", new Dictionary<string, string> { { "Tela", "DocumentoView" }, { "Evento", "Initialize" } });
            // The discarded task is not awaited, so Initialize completes at once and any failure
            // in the metric call is not seen here.
            _ = Task.Run(() => _viewModel.SendMetricaConversao("Entrou no Campo Documento"));
            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            txtNome.Unfocus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo Documento", new Dictionary<string, string> { { "Tela", "DocumentoView" }, { "Evento", "OnFinished" } });
            _ = Task.Run(() => _viewModel.SendMetricaConversao("Saiu do Campo Documento"));
            return Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, System.EventArgs e)
        {
            // Calls Focus only when the field is not already focused, so repeated taps leave an
            // active field alone.
            if (!txtNome.IsFocused)
            {
                txtNome.Focus();
            }
        }

        private async void OpenGenericModal(object sender, EventArgs e)
        {
            // As an async void event handler, its awaited modal push cannot be awaited by the
            // caller.
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", "Esse dado é necessário para efetuar o pagamento junto a seguradora sem interferência humana. Os dados são criptografados e não solicitamos confirmações por outro meio que não seja o aplicativo ou o whatsapp oficial da Corretora Exemplo. "));
        }
    }
}
