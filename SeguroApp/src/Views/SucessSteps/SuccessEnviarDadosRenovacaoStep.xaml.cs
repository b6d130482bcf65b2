/*
 * A success-step view that sends the earlier renewal data through the injected view model when
 * Initialize is called, reports any failure to the error service and an alert, and always clears
 * the busy flag afterwards.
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
    public partial class SuccessEnviarDadosRenovacaoStep : ContentView, IPageWithoutContent, IInitializeView
    {
        readonly EnviarDadosRenovacaoPageViewModel _viewModel;
        public SuccessEnviarDadosRenovacaoStep(EnviarDadosRenovacaoPageViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
        }

        /// <summary>
        /// The constructor only stores the view model, so nothing is sent until the caller awaits
        /// this method.
        /// </summary>
        public async Task Initialize()
        {
            try
            {
                await _viewModel.EnviarDadosRenovacao();
            }
            catch (Exception e)
            {
                // Failures are logged and shown, not rethrown, so the step still finishes.
                DependencyService.Get<IErrorService>().TrackError(e, "Erro Enviando os dados da renovação anterior");
                await Application.Current.MainPage.DisplayAlert("Erro", "Houve um erro ao enviar os dados da sua Apólice, tente novamente.", "Ok");
            }
            finally
            {
                // Being in finally, this runs after success or failure, even if the alert itself
                // throws.
                _viewModel.IsBusy = false;
            }
        }
    }
}
