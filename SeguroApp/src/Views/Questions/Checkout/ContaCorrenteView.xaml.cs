/*
 * Runs the checking-account step of the checkout flow, using the CheckoutPageViewModel it shares
 * with the other steps. Initialize sets the shared IsEnabled flag from ValidaContaCorrente on the
 * stored ContaCorrente, focuses txtNome, and only then logs an entry event to analytics and to the
 * conversion metric. OnFinished drops focus and logs the exit. The tap and help handlers only move
 * focus or open the help modal.
 */
using PerfilApi.Domain.Validator;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContaCorrenteView : ContentView, IFinishedView, IInitializeView
    {
        /// <summary>
        /// The same instance is the BindingContext, so the XAML bindings and this code work on one
        /// view model.
        /// </summary>
        private readonly CheckoutPageViewModel _viewModel;

        public ContaCorrenteView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            var contaCorrente = _viewModel.ContaCorrente;
            // IsEnabled is shared by all steps, so it is reset here from this step's own value; a
            // ContaCorrente kept from an earlier visit that ValidaContaCorrente accepts enables
            // the step at once.
            _viewModel.IsEnabled = ValidaContaCorrente.IsValid(contaCorrente);

            // Focus is asked for before tracking here, which is the opposite of the CEP and
            // chassis steps; the tracking calls do not depend on focus.
            txtNome.Focus();
            DependencyService.Get<IAnalyticsService>().TrackInfo(
                "Entrou no Campo Conta Corrente", new Dictionary<string, string>
                {
                    {"Tela", "ContaCorrenteView" },
                    {"Evento", "Initialize" },
                });

            // Not awaited: Initialize returns before the metric is sent, and its exceptions go
            // unobserved here.
            Task.Run(() => _viewModel.SendMetricaConversao("Entrou no Campo Conta Corrente"));
            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            // Dropping focus first closes the keyboard before the next step appears.
            txtNome.Unfocus();
            DependencyService.Get<IAnalyticsService>()
                .TrackInfo("Saiu do Campo Conta Corrente", new Dictionary<string, string>
                {
                    {"Tela", "ContaCorrenteView" },
                    {"Evento", "OnFinished" },
                });

            Task.Run(() => _viewModel.SendMetricaConversao("Saiu do Campo Conta Corrente"));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Tap handler from the XAML; the IsFocused check skips asking again for focus txtNome
        /// already has.
        /// </summary>
        void SetFocusOnTapped(object sender, EventArgs e)
        {
            if (!txtNome.IsFocused)
            {
                txtNome.Focus();
            }
        }

        /// <summary>
        /// This is async void because it is an event handler; the modal goes on the hosting page's
        /// Navigation.
        /// </summary>
        async void OpenGenericModal(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage(
                "Porque preciso preencher esse dado e como ele será usado?",
                "Esse dado é necessário para efetuar o pagamento junto a seguradora sem interferência humana. Os dados são criptografados e não solicitamos confirmações por outro meio que não seja o aplicativo ou o whatsapp oficial da Corretora Exemplo. "));
        }

    }
}
