/*
 * Drives one checkout step that edits the view model's OrgaoExpedidor value through the txtNome
 * entry. Initialize and OnFinished are the enter and leave hooks. On entry, the current value is
 * checked with ValidaOrgaoExpedidor to set the shared IsEnabled flag, and the entry gets focus; on
 * leaving, focus is dropped. Both hooks log an analytics event, start a conversion metric without
 * waiting for it, and return an already completed task.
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
    
    public partial class OrgaoExpedidorView : ContentView, IInitializeView, IFinishedView
    {
        private readonly CheckoutPageViewModel _viewModel;

        public OrgaoExpedidorView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            // The view model is shared with the other checkout views. It is the XAML binding
            // source and is read again in Initialize.
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            var orgaoExpedidor = _viewModel.OrgaoExpedidor;
            // This is recomputed on every entry, so a value kept from an earlier visit sets
            // IsEnabled to its validation result before the user types anything.
            _viewModel.IsEnabled = ValidaOrgaoExpedidor.IsValid(orgaoExpedidor);
            txtNome.Focus();

            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Entrou no Campo Orgão expedidor", new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "NomeView" }, { "Evento", "Initialize" } });

            // Discarding the Task.Run result lets the metric send run in the background. The
            // returned task does not wait for it, and an exception inside it is not seen here.
            _ = Task.Run(() =>
            {
                return _viewModel.SendMetricaConversao("Entrou no Campo Orgão expedidor");
            });

            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            txtNome.Unfocus();

            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Saiu do Campo Orgão expedidor", new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "NomeView" }, { "Evento", "OnFinished" } });

            _ = Task.Run(() =>
            {
                return _viewModel.SendMetricaConversao("Saiu do Campo Orgão expedidor");
            });
            return Task.CompletedTask;
        }


        void SetFocusOnTapped(object sender, EventArgs e)
        {
            //Focus Entry When Tapped
            if (!txtNome.IsFocused)
            {
                txtNome.Focus();
            }
        }

        async void OpenGenericModal(object sender, EventArgs e)
        {
            // The await finishes once the help page has been pushed, not when the user closes it.
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", "Esse dado é necessário para efetuar o pagamento junto a seguradora sem interferência humana. Os dados são criptografados e não solicitamos confirmações por outro meio que não seja o aplicativo ou o whatsapp oficial do Portal Exemplo. "));
        }
    }
}
