/*
 * Runs an email-entry step that shares its LoginViewModel as the binding context. Initialize, only
 * on Android and only when no email is set yet, requests contacts permission and, if granted,
 * reads the device's email account into the view model. It then sets IsEnabled from email
 * validation and focuses the entry. OnFinished removes that focus, and tapping the view puts it
 * back.
 */
#nullable disable
namespace SeguroApp.Views.Questions.Login
{
    using System;
    using System.Threading.Tasks;
    using PerfilApi.Domain.Validator;
    using Plugin.Permissions;
    using Plugin.Permissions.Abstractions;
    using SeguroApp.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using SeguroApp.DependencyServices;
    using Device = Xamarin.Forms.Device;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SenhaView : ContentView
    {
        private readonly LoginViewModel _viewModel;

        public SenhaView(LoginViewModel viewModel)
        {
            InitializeComponent();
            // The stored field and the binding context are one instance, so values written through
            // _viewModel reach the XAML bindings.
            BindingContext = _viewModel = viewModel;
        }

        public async Task Initialize()
        {
            var email = _viewModel.Email;

            if (Device.RuntimePlatform == Device.Android)
            {
                if (string.IsNullOrEmpty(email))
                {
                    var status = await CrossPermissions.Current.RequestPermissionAsync<ContactsPermission>();
                    // When permission is not granted, the email stays as it was and is validated
                    // unchanged.
                    if (status == PermissionStatus.Granted)
                    {
                        email = _viewModel.Email = DependencyService.Get<IDeviceInformation>().GetEmailAccount();
                    }
                }
            }

            _viewModel.IsEnabled = ValidaEmail.IsValidEmail(email);

            txtEmail.Focus();
        }

        public Task OnFinished()
        {
            txtEmail.Unfocus();

            return Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, EventArgs e)
        {
            if (!txtEmail.IsFocused)
                txtEmail.Focus();
        }
    }
}
