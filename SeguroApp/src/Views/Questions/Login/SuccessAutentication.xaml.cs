/*
 * Content view that, once Initialize is awaited, runs the login view model's code validation while
 * the model is flagged busy.
 */
using System;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using Xamarin.Forms;

namespace SeguroApp.Views.Questions.Login
{
    public partial class SuccessAutentication : ContentView, IPageWithoutContent
    {
        private readonly LoginViewModel _viewModel;

        public SuccessAutentication(LoginViewModel viewModel)
        {
            InitializeComponent();

            _viewModel = viewModel;
        }

        public async Task Initialize()
        {
            try
            {
                _viewModel.IsBusy = true;

                await _viewModel.ValidarCodigo();
            }
            catch (Exception e)
            {
                // Exceptions from the validation are passed to the error service resolved through
                // DependencyService and are not rethrown to the awaiting caller.
                DependencyService.Get<IErrorService>().TrackError(e, "Ocorreu um erro na autenticação.");
            }
            finally
            {
                // Resets the busy flag whether validation succeeded or failed.
                _viewModel.IsBusy = false;
            }
        }
    }
}
