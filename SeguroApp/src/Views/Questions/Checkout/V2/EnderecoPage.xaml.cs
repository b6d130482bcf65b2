/*
 * Drives a checkout step bound to the shared CheckoutPageViewModel, which is passed on to
 * DocumentosPessoaisPage when IsEnderecoPreenchido is true. On appearing it sets IsEnabled from
 * that flag and starts two background calls that are not awaited: a conversion metric and an
 * analytics tag keyed by the quote's PerfilId and Chave. Focus handling on appearing and after
 * txtNumero completes runs only on iOS. The next button refocuses txtNumero on any platform when
 * the flag is false.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout.V2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnderecoPage : ContentPage
    {
        CheckoutPageViewModel _viewModel;

        public EnderecoPage(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;

            txtNumero.Completed += TxtNumero_Completed;
        }

        private void TxtNumero_Completed(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                Device.BeginInvokeOnMainThread(()
                    => txtComplemento.Focus());
            }
        }

        protected override void OnAppearing()
        {
            _viewModel.IsEnabled = _viewModel.IsEnderecoPreenchido;

            Task.Run(() => _viewModel.SendMetricaConversao("Entrou na Tela Dados do Endereço"));
            // Guid.Parse runs inside the task, so a Chave that is not a valid GUID faults that
            // task instead of throwing in OnAppearing.
            Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Entrou em Dados do Endereço", _viewModel.Cotacao.PerfilId, Guid.Parse(_viewModel.Cotacao.Chave)));
            base.OnAppearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                Device.BeginInvokeOnMainThread(()
                    => txtNumero.Focus());
            }
        }

        private async void Button_Proximo_Clicked(object sender, EventArgs e)
        {
            if (_viewModel.IsEnderecoPreenchido)
            {
                Task.Run(() => _viewModel.SendMetricaConversao("Digitou os dados do Endereço"));
                DependencyService.Get<IEventTracker>().SendEvent("preencheu_endereco_checkout");

                await Navigation.PushAsync(new DocumentosPessoaisPage(_viewModel));
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => txtNumero.Focus());
            }

        }
    }
}
