/*
 * Runs the chassis step of the checkout flow, using the CheckoutPageViewModel it shares with the
 * other steps. Initialize sets the shared IsEnabled flag from ValidaChassi on the stored Chassi,
 * logs an entry event to analytics and to the conversion metric, then focuses the entry named
 * txtCepCobranca. OnFinished drops that focus and logs the exit. The tap and help handlers only
 * move focus or open the help modal.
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
    public partial class ChassiView : ContentView, IFinishedView, IInitializeView
    {
        /// <summary>
        /// The same instance is the BindingContext, so the XAML bindings and this code work on one
        /// view model.
        /// </summary>
        private readonly CheckoutPageViewModel _viewModel;

        public ChassiView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            var chassi = _viewModel.Chassi;
            // IsEnabled is shared by all steps, so this overwrites whatever the last step left; a
            // Chassi kept from an earlier visit that ValidaChassi accepts enables the step at
            // once.
            _viewModel.IsEnabled = ValidaChassi.IsValid(chassi);

            DependencyService.Get<IAnalyticsService>().TrackInfo(
                "Entrou no Campo Chassi", new Dictionary<string, string>
                {
                    {"Tela", "ChassiView" },
                    {"Evento", "Initialize" },
                });

            // Fire-and-forget: Initialize returns at once, and any failure in the metric call is
            // not seen here.
            Task.Run(() => _viewModel.SendMetricaConversao("Entrou no Campo Chassi"));
            // txtCepCobranca is this view's own XAML entry; every focus call in this file goes to
            // it.
            txtCepCobranca.Focus();
            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            // Focus is dropped before the exit is logged, so the keyboard closes as the step is
            // left.
            txtCepCobranca.Unfocus();
            DependencyService.Get<IAnalyticsService>()
                .TrackInfo("Saiu do Campo Chassi", new Dictionary<string, string>
                {
                    {"Tela", "ChassiView" },
                    {"Evento", "OnFinished" },
                });

            Task.Run(() => _viewModel.SendMetricaConversao("Saiu do Campo Chassi"));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Tap handler from the XAML; the IsFocused check skips asking again for focus the entry
        /// already has.
        /// </summary>
        void SetFocusOnTapped(object sender, EventArgs e)
        {
            if (!txtCepCobranca.IsFocused)
            {
                txtCepCobranca.Focus();
            }
        }

        /// <summary>
        /// This is async void because it is an event handler; the modal goes on the Navigation of
        /// the hosting page.
        /// </summary>
        async void OpenGenericModal(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage(
                "Porque preciso preencher esse dado e como ele será usado?",
                "Esse dado é necessário para efetuar o pagamento junto a seguradora sem interferência humana. Os dados são criptografados e não solicitamos confirmações por outro meio que não seja o aplicativo ou o whatsapp oficial da Corretora Exemplo. "));
        }

    }
}
