/*
 * Runs the document issue-date step of the checkout flow, using the CheckoutPageViewModel it
 * shares with the other steps. Initialize sets the shared IsEnabled flag from ValidaData.IsDate on
 * the stored DataExpedicao, focuses the date entry, and logs an entry event to analytics and to
 * the conversion metric. OnFinished drops focus and logs the exit. The tap and help handlers only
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
    public partial class DataExpedicaoView : ContentView, IFinishedView, IInitializeView
    {
        /// <summary>
        /// The same instance is the BindingContext, so the XAML bindings and this code work on one
        /// view model.
        /// </summary>
        private readonly CheckoutPageViewModel _viewModel;

        public DataExpedicaoView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        /// <summary>
        /// Because this method is async, any exception thrown in its body ends up in the returned
        /// Task instead of being thrown to the caller at once.
        /// </summary>
        public async Task Initialize()
        {
            var DataExpedicao = _viewModel.DataExpedicao;
            // IsEnabled is shared by all steps; a stored date that ValidaData.IsDate accepts
            // enables the step on entry, and any other value disables it.
            _viewModel.IsEnabled = ValidaData.IsDate(DataExpedicao);

            txtDataExpedicao.Focus();
            DependencyService.Get<IAnalyticsService>().TrackInfo(
                "Entrou no Campo Data Expedição", new Dictionary<string, string>
                {
                    {"Tela", "DataExpedicaoView" },
                    {"Evento", "Initialize" },
                });

            // Not awaited, unlike the line below, so the metric call runs on its own and its
            // failures are not seen here.
            Task.Run(() => _viewModel.SendMetricaConversao("Entrou no Campo Data Expedição"));
            // This await finishes at once, so Initialize completes without waiting for the metric.
            await Task.CompletedTask;
        }

        public Task OnFinished()
        {
            // Dropping focus first closes the keyboard before the next step appears.
            txtDataExpedicao.Unfocus();
            DependencyService.Get<IAnalyticsService>()
                .TrackInfo("Saiu do Campo Data Expedição", new Dictionary<string, string>
                {
                    {"Tela", "DataExpedicaoView" },
                    {"Evento", "OnFinished" },
                });

            Task.Run(() => _viewModel.SendMetricaConversao("Saiu do Campo Data Expedição"));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Tap handler from the XAML; the IsFocused check skips asking again for focus the date
        /// entry already has.
        /// </summary>
        void SetFocusOnTapped(object sender, EventArgs e)
        {
            if (!txtDataExpedicao.IsFocused)
            {
                txtDataExpedicao.Focus();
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
