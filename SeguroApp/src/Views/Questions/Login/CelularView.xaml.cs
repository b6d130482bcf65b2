/*
 * Runs the phone-number step of the login flow. On Android, when the shared LoginViewModel has no
 * phone yet, it asks for the phone permission and, if granted, reads the number through the
 * IDeviceInformation dependency service. Otherwise it falls back to the view model's default.
 * Initialize then sets IsEnabled from the cell-number validator and focuses the entry, and
 * OnFinished removes that focus.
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
    public partial class CelularView : ContentView, IInitializeView, IFinishedView
    {
        private readonly LoginViewModel _viewModel;
        public CelularView(LoginViewModel viewModel)
        {
            InitializeComponent();
            // The same view model instance is both the XAML binding source and the object the
            // code-behind edits, so changes from either side stay in step.
            BindingContext = _viewModel = viewModel;
        }

        public async Task Initialize()
        {
            var tel = _viewModel.Telefone;

            // A number that is already present is never overwritten.
            if (Device.RuntimePlatform == Device.Android && string.IsNullOrEmpty(tel))
            {
                try
                {
                    //adquire o celular automaticamente
                    var status = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionAsync<PhonePermission>();

                    if (status == PermissionStatus.Granted)
                    {
                        _viewModel.Telefone = tel = DependencyService.Get<IDeviceInformation>().GetPhoneNumber();
                    }
                }
                catch (System.Exception ex)
                {
                    // Failures in the request or the read are logged and swallowed, so Initialize
                    // still reaches the default fallback.
                    DependencyService.Get<IErrorService>().TrackError(ex, "erro solicitando permissões");
                }
            }

            // This checks the view model rather than the local, which covers other platforms, a
            // denied permission and an empty device result alike.
            if (string.IsNullOrEmpty(_viewModel.Telefone))
            {
                _viewModel.GetTelefoneDefault();
            }

            _viewModel.IsEnabled = ValidaCelular.IsCellNumberValid(_viewModel.Telefone);
            txtCelular.Focus();
        }

        public Task OnFinished()
        {
            txtCelular.Unfocus();
            return Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, System.EventArgs e)
        {
            // The guard skips refocusing an entry that already has focus.
            if (!txtCelular.IsFocused) txtCelular.Focus();
        }
    }
}
