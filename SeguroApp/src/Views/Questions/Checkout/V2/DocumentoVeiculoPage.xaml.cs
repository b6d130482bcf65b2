/*
 * Drives a checkout step bound to a shared CheckoutPageViewModel. On appearing it sets IsEnabled
 * from IsDocumentoVeiculoPreenchido and focuses placa, and completing placa moves focus to chassi.
 * Both buttons push ResumoCompraPage with the same view model. The next button does so only when
 * IsDocumentoVeiculoPreenchido is true and otherwise refocuses placa, while the send-later button
 * skips that check.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout.V2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentoVeiculoPage : ContentPage
    {
        CheckoutPageViewModel _viewModel;

        public DocumentoVeiculoPage(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            // The view model is kept in a field as well as bound, because the handlers read its
            // flags and hand the same instance to the next page.
            BindingContext = _viewModel = viewModel;
            placa.Completed += Placa_Completed;
        }

        private void Placa_Completed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(()
                => chassi.Focus());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _viewModel.IsEnabled = _viewModel.IsDocumentoVeiculoPreenchido;

            Device.BeginInvokeOnMainThread(()
                => placa.Focus());
        }

        private async void Button_Proximo_Clicked(object sender, EventArgs e)
        {
            if (_viewModel.IsDocumentoVeiculoPreenchido)
            {
                // The metric call runs on the thread pool without being awaited, so navigation
                // does not wait for it and its exceptions are not observed here.
                Task.Run(() => _viewModel.SendMetricaConversao("Digitou os dados do Veiculo"));
                DependencyService.Get<IEventTracker>().SendEvent("preencheu_dados_veiculo_checkout");

                await Navigation.PushAsync(new ResumoCompraPage(_viewModel));
            }
            else
            {
                Device.BeginInvokeOnMainThread(()
                    => placa.Focus());
            }
        }
        private async void Enviar_Depois_Clicked(object sender, EventArgs e)
        {
            Task.Run(() => _viewModel.SendMetricaConversao("Clicou em enviar depois os dados do veículo"));
            await Navigation.PushAsync(new ResumoCompraPage(_viewModel));
        }
    }
}
