/*
 * Saves the insured person and then the main driver through the shared form view model when the
 * view is initialized, keeping the model marked busy meanwhile. Each save has its own try/catch,
 * so a failed insured save still lets the driver save run. Errors are reported to an error service
 * rather than rethrown, and the tracking event fires only after the insured save succeeds.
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
	public partial class SuccessSeguradoAutoStep :  ContentView, IPageWithoutContent, IInitializeView
	{
		private readonly FormularioAutoPageViewModel _viewModel;

		public SuccessSeguradoAutoStep(FormularioAutoPageViewModel viewModel)
		{
			InitializeComponent();
            _viewModel = viewModel;
        }
		
		public async Task Initialize()
		{
            try
            {
                _viewModel.IsBusy = true;

                try
                {
                    await _viewModel.SaveSegurado();
                    DependencyService.Get<IEventTracker>().SendEvent("preencheu_segurado");
                }
                catch (Exception e)
                {
                    DependencyService.Get<IErrorService>().TrackError(e, "Erro Salvando o Segurado");
                }
                try
                {
                    await _viewModel.SaveCondutorPrincipal();
                }
                catch (Exception e)
                {
                    DependencyService.Get<IErrorService>().TrackError(e, "Erro Salvando o Condutor principal");
                }
            }
            catch (Exception e)
            {
                // Reached only if setting IsBusy or an inner error report itself throws, since the
                // inner catches absorb save failures.
                DependencyService.Get<IErrorService>().TrackError(e, null);
            }
            finally
            {
                // Runs however the saves end, so the busy flag is always cleared.
                _viewModel.IsBusy = false;
            }
		}

	}
}
