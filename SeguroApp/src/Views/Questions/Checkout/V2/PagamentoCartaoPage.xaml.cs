/*
 * Collects the cardholder name and card number on one checkout step. The same
 * CheckoutPageViewModel is passed from page to page. Pressing the keyboard's completion key on a
 * field moves focus forward: name, then number, then expiry. When the page appears it loads
 * payment options, sets the enabled state from card validity, records analytics and focuses the
 * name field. The next button moves on to instalment selection only when the card is valid.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MessagingCenter = Xamarin.Forms.MessagingCenter;

namespace SeguroApp.Views.Questions.Checkout.V2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagamentoCartaoPage : ContentPage
    {
        /// <summary>
        /// This same instance is handed to ParcelasPage, so the card data entered here carries
        /// forward.
        /// </summary>
        private CheckoutPageViewModel _viewModel;

        public PagamentoCartaoPage(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;

            nomeImpressoCartao.Completed += NomeImpressoCartao_Completed;
            numeroCartao.Completed += NumeroCartao_Completed;
        }

        private void NumeroCartao_Completed(object sender, EventArgs e)
        {
            // Posting the focus change to the main-thread queue runs it after the Completed
            // handler returns, not inside it.
            Device.BeginInvokeOnMainThread(() => {
                validadeCartao.Focus();
            });
        }

        private void NomeImpressoCartao_Completed(object sender, EventArgs e)
        {
           
            Device.BeginInvokeOnMainThread(() => {
                numeroCartao.Focus();
            });
        }

        protected override async void OnAppearing()
        {
            // Options are awaited before IsEnabled is set, so the button state is read from the
            // view model after loading.
            await _viewModel.GetOpcoesFormaPagamento();

            _viewModel.IsEnabled = _viewModel.IsCardValid;

            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Número do Cartão", new Dictionary<string, string> {
                { "Tela", "NumeroCartaoView" },
                { "Evento", "Initialize" },
            });

            // This is not awaited, so a slow or failing metric call never holds up the page.
            Task.Run(() => _viewModel.SendMetricaConversao("Entrou no Dados Pagamento"));

            base.OnAppearing();

            Device.BeginInvokeOnMainThread(() => {
                nomeImpressoCartao.Focus();
            });
        }

        private async void Button_Proximo_Clicked(object sender, EventArgs e)
        {
            // Validity is read at click time rather than from IsEnabled. An invalid card sends the
            // user back to the first field.
            if (_viewModel.IsCardValid)
            {
                Task.Run(() => _viewModel.SendMetricaConversao("Digitou os dados do Cartão"));
                await Navigation.PushAsync(new ParcelasPage(_viewModel));
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => {
                    nomeImpressoCartao.Focus();
                });
            }
        }
    }
}
