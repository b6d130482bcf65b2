/*
 * Runs the e-mail step of the login flow in the same way as the phone step. On Android, with no
 * e-mail yet, it requests the contacts permission and, if granted, reads the account through
 * IDeviceInformation. Otherwise it uses the view model's default. Initialize then sets IsEnabled
 * from the e-mail validator and focuses the entry, and OnFinished unfocuses it.
 */
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using PerfilApi.Domain.Validator;
using SeguroApp.DependencyServices;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmailView : ContentView, IFinishedView, IInitializeView
    {
        private readonly LoginViewModel _viewModel;
        public EmailView(LoginViewModel viewModel)
        {
            InitializeComponent();
            // Binding and code-behind share one LoginViewModel instance, so values set here appear
            // in the bound entry.
            BindingContext = _viewModel = viewModel;
        }

        public async Task Initialize()
        {
            var email = _viewModel.Email;

            // The device lookup runs only on Android and only when no e-mail exists, so a typed
            // value is kept.
            if (Device.RuntimePlatform == Device.Android && string.IsNullOrEmpty(email))
            {
                try
                {
                    var status = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionAsync<ContactsPermission>();

                    if (status == PermissionStatus.Granted)
                    {
                        _viewModel.Email = email = DependencyService.Get<IDeviceInformation>().GetEmailAccount();
                    }
                }
                catch (System.Exception ex)
                {
                    // Errors are tracked and swallowed, so the step falls back to the default
                    // instead of failing.
                    DependencyService.Get<IErrorService>().TrackError(ex, "erro solicitando permissões");
                }
            }

            // This reads the view model, so it covers other platforms, denied permission and an
            // empty device result.
            if (string.IsNullOrEmpty(_viewModel.Email))
            {
                _viewModel.GetEmailDefault();
            }

            _viewModel.IsEnabled = ValidaEmail.IsValidEmail(_viewModel.Email);
            txtEmail.Focus();
        }

        public async Task OnFinished()
        {
            txtEmail.Unfocus();
            await Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, System.EventArgs e)
        {
            if (!txtEmail.IsFocused) txtEmail.Focus();
        }
    }
}
