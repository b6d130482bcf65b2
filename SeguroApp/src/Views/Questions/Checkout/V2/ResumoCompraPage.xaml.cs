/*
 * Runs the purchase summary step. Showing the page hides the loading indicator and enables
 * confirming. Confirming saves the purchase through the checkout view model, logs a sale event and
 * opens the confirmation page sharing that view model.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System.Threading.Tasks;

namespace SeguroApp.Views.Questions.Checkout.V2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResumoCompraPage : ContentPage
    {
        private CheckoutPageViewModel _viewModel;
        #region Construtor

        public ResumoCompraPage(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = this._viewModel = viewModel;
        }

        #endregion

        #region Propriedades do ContentPage

        protected override void OnAppearing()
        {
            loading.IsVisible = false;
            _viewModel.IsEnabled = true;
            // Not awaited, so the metric call does not hold up the page appearing.
            System.Threading.Tasks.Task.Run(() =>
            {
                return _viewModel.SendMetricaConversao("Entrou na Tela Resumo da Compra");
            });
            base.OnAppearing();
        }

        #endregion

        private async void Button_Confirmar_Clicked(object sender, EventArgs e)
        {
            // Drops the click while a confirmation is already running, since IsEnabled is cleared
            // before the save.
            if (!_viewModel.IsEnabled)
                return;

            try
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    return _viewModel.SendMetricaConversao("Confirmou o Resumo de Compra");
                });

                _viewModel.IsEnabled = false;

                await _viewModel.SalvarDadosCompra();

                // Reached only after SalvarDadosCompra completes without throwing, so a failed
                // save records no sale.
                DependencyService.Get<IEventTracker>().SendEvent("venda_online");

                await Navigation.PushAsync(new ConfirmacaoCompraPage(_viewModel));
            }
            catch (Exception ex)
            {
                // A failure in saving or navigating shows this alert; finally still re-enables
                // confirmation.
                await Application.Current.MainPage.DisplayAlert("Compra onLine", "Erro ao efetuar a compra, por questões de segurança, um de nossos consultores entrará em contato.", "Ok");
                return;
            }
            finally
            {
                _viewModel.IsEnabled = true;
            }
        }
    }
}
