/*
 * Shows the purchase confirmation, bound to the shared checkout view model. The next button sends
 * a conversion metric on an unawaited background task and then opens the follow-up page for the
 * quote's profile and key.
 */
using SeguroApp.ViewModels.Formularios;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout.V2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmacaoCompraPage : ContentPage
    {
        private CheckoutPageViewModel _viewModel;

        public ConfirmacaoCompraPage(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void Button_Proximo_Clicked(object sender, EventArgs e)
        {
            Task.Run(() => _viewModel.SendMetricaConversao($"Entrou em Acompanhar Solicitação"));

            // Guid.Parse throws if Cotacao.Chave is not a valid GUID string, so this navigation
            // needs a well-formed key.
            await Navigation.PushAsync(new Pages.AcompanhamentoSeguroPage(_viewModel.Cotacao.PerfilId, Guid.Parse(_viewModel.Cotacao.Chave)));
        }
    }
}
