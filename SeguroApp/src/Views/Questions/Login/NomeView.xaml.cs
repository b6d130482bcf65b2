/*
 * Runs the name step of the login flow. Initialize fills an empty name from the view model's
 * default, sets IsEnabled from the name validator and focuses the entry. OnFinished and taps
 * manage that focus.
 */
using PerfilApi.Domain.Validator;
using SeguroApp.DependencyServices;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NomeView : ContentView, IInitializeView, IFinishedView
    {
        private readonly LoginViewModel _viewModel;
        public NomeView(LoginViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            // An existing name is kept, and only null or empty triggers the default.
            if (string.IsNullOrEmpty(_viewModel.Nome))
            {
                _viewModel.GetNomeDefault();
            }

            // IsEnabled reflects the validator's verdict on the final name, default included.
            _viewModel.IsEnabled = ValidaNome.IsValid(_viewModel.Nome);
            txtNome.Focus();
            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            txtNome.Unfocus();
            return Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, System.EventArgs e)
        {
            if (!txtNome.IsFocused) txtNome.Focus();
        }
    }
}
