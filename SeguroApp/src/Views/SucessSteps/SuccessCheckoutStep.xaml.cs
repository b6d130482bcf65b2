/*
 * Saves the purchase through the shared checkout view model when this step initializes, sending
 * conversion metrics at start and on failure, logging any error and then clearing the busy flag.
 */
using System;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.SucessSteps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuccessCheckoutStep : ContentView, IPageWithoutContent, IInitializeView
    {
        private readonly CheckoutPageViewModel _viewModel;

        public SuccessCheckoutStep(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
        }

        public async Task Initialize()
        {
            try
            {
                // Started without awaiting, so saving does not wait for the metric and this try
                // block never sees its exceptions.
                Task.Run(() => _viewModel.SendMetricaConversao("Iniciou salvar Checkout"));
                await _viewModel.SalvarDadosCompra();
                return;
            }
            catch (Exception e)
            {
                // The error is logged and swallowed, so Initialize completes normally even when
                // saving fails.
                DependencyService.Get<IErrorService>().TrackError(e, "Erro Salvando o Checkout");
                Task.Run(() => _viewModel.SendMetricaConversao("Erro Salvando Checkout"));
            }
            finally
            {
                // Runs after both success and failure, so the busy state is always cleared.
                _viewModel.IsBusy = false;
            }
        }
    }
}
