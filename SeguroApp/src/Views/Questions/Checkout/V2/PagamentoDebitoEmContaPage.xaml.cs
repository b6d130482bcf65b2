/*
 * Collects bank debit details on a checkout step that shares the CheckoutPageViewModel with the
 * other pages. When the page appears it sets the enabled state from debit validity, loads payment
 * options, and sends a conversion metric and an analytics tag in the background. The next button
 * goes to DiaDebitoPage when enabled; otherwise it focuses txtAgencia.
 */
using System;
using System.Threading.Tasks;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout.V2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagamentoDebitoEmContaPage : ContentPage
    {
        private CheckoutPageViewModel _viewModel;

        public PagamentoDebitoEmContaPage(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
        }

        protected override async void OnAppearing()
        {
            // This is set before the await, so the button already reflects debit validity while
            // the options load.
            _viewModel.IsEnabled = _viewModel.IsDebitoValid;
            
            await _viewModel.GetOpcoesFormaPagamento();
            Task.Run(() => _viewModel.SendMetricaConversao("Entrou na Tela Formas de Pagamento"));
            
            // Guid.Parse throws if Chave is not a GUID. Because this runs inside Task.Run, that
            // exception stays in the task and does not reach the page.
            Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Entrou em Dados Pagamento", _viewModel.Cotacao.PerfilId, Guid.Parse(_viewModel.Cotacao.Chave)));

            base.OnAppearing();
        }

        private async void Button_Proximo_Clicked(object sender, EventArgs e)
        {
            // This checks IsEnabled rather than IsDebitoValid, so it relies on the value set in
            // OnAppearing or changed later by the view model.
            if (_viewModel.IsEnabled)
            {
                Task.Run(() => _viewModel.SendMetricaConversao("Digitou os dados do Cartão"));
                await Navigation.PushAsync(new DiaDebitoPage(_viewModel));
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => {
                    txtAgencia.Focus();
                });
            }
        }
    }
}
