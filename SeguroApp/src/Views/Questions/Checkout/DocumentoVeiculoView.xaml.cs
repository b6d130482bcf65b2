/*
 * Checkout step for vehicle document data, bound to the same checkout view model passed in by the
 * caller; its only active behavior opens a help modal explaining why the data is requested.
 */
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentoVeiculoView : ContentView
    {
        private readonly CheckoutPageViewModel _viewModel;

        public DocumentoVeiculoView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        private void SetFocusOnTapped(object sender, System.EventArgs e)
        {
        }

        async void OpenGenericModal(object sender, System.EventArgs e)
        {
            // The modal is pushed onto the navigation stack the view is attached to, with a fixed
            // title and explanation text.
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?",
                "Esse dado é necessário para efetuar o pagamento junto a seguradora sem interferência humana. Os dados são criptografados e não solicitamos confirmações por outro meio que não seja o aplicativo ou o whatsapp oficial da Corretora Modelo. "));
        }
    }
}
