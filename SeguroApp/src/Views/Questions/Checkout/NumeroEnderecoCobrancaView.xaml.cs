/*
 * Runs the checkout step for the billing address number, with the shared CheckoutPageViewModel as
 * binding context. Initialize sets the view model's IsEnabled from a validation of the value
 * already stored, focuses the entry, then logs analytics and a conversion metric. OnFinished
 * reverses the focus and logs the exit the same way. A tap handler refocuses the entry, and a help
 * handler pushes a modal explaining why the number is asked for.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PerfilApi.Domain.Validator;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumeroEnderecoCobrancaView : ContentView, IInitializeView, IFinishedView
    {
        private readonly CheckoutPageViewModel _viewModel;

        public NumeroEnderecoCobrancaView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            // The same instance is stored and bound, so the XAML bindings and this code read and
            // write one shared state.
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            var numeroEnderecoCobranca = _viewModel.NumeroEnderecoCobranca;

            // Recomputed from the stored value, so a valid number entered earlier keeps IsEnabled
            // true on re-entry.
            _viewModel.IsEnabled = ValidaNumeroEnderecoCobranca.IsValid(numeroEnderecoCobranca);
            txtNome.Focus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Número Endereço Cobrança", new Dictionary<string, string> {
                { "Tela", "NumeroEnderecoCobrancaView" },
                { "Evento", "Initialize" }
            });
            // Started on the thread pool without awaiting, so Initialize returns without waiting
            // for the metric call.
            Task.Run(() => _viewModel.SendMetricaConversao("Entrou no Número Endereço Cobrança"));
            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            txtNome.Unfocus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo Número Endereço Cobrança", new Dictionary<string, string> {
                { "Tela", "NumeroEnderecoCobrancaView" },
                { "Evento", "OnFinished" }
            });
            // Fire-and-forget like the entry metric, so OnFinished completes at once.
            Task.Run(() => _viewModel.SendMetricaConversao("Saiu do Campo Número Endereço Cobrança"));
            return Task.CompletedTask;
        }

        void SetFocusOnTapped(object sender, System.EventArgs e)
        {
            // The guard skips calling Focus when the entry already has it.
            if (!txtNome.IsFocused)
                txtNome.Focus();
        }

        async void OpenGenericModal(object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?",
                                                              "Esse dado é necessário para efetuar o pagamento junto a seguradora sem interferência humana. Os dados são criptografados e não solicitamos confirmações por outro meio que não seja o aplicativo ou o whatsapp oficial da Corretora Exemplo. "));
        }
    }
}
