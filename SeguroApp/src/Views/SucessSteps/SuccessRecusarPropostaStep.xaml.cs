using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.SucessSteps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuccessRecusarPropostaStep : ContentView, IPageWithoutContent, IInitializeView
    {

        private readonly AssinarPropostaViewModel _viewModel;

        public SuccessRecusarPropostaStep(AssinarPropostaViewModel viewModel)
        {
            InitializeComponent();

            _viewModel = viewModel;
        }

        /// <summary>
        /// Step entry point; no exception escapes it, since any failure of the decline is only
        /// reported to the error service, so callers cannot tell success from failure.
        /// </summary>
        public async Task Initialize()
        {
            try
            {

                // Logged before the request so the attempt is recorded even if RecusarProposta
                // fails.
                DependencyService.Get<IAnalyticsService>().TrackInfo("Iniciou envio de recusa de Proposta",
               new Dictionary<string, string>
               {
                           {"Tela", nameof(SuccessRecusarPropostaStep)},
                           {"Evento", nameof(Initialize)}
               });

                await _viewModel.RecusarProposta();
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro recusando a Proposta");
            }
            finally
            {
                // Cleared in finally so the loading label and animation stop even when the decline
                // throws; IsBusy drives their visibility in the XAML.
                _viewModel.IsBusy = false;
            }
        }
    }
}
