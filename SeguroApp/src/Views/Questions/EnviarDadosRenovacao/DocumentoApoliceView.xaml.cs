/*
 * Renewal-form view for the policy document that binds to the renewal view model and offers the
 * same help modal as the other renewal views. It implements neither IInitializeView nor
 * IFinishedView, so it has no focus or analytics lifecycle.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;

namespace SeguroApp.Views.Questions.EnviarDadosRenovacao
{
    public partial class DocumentoApoliceView : ContentView
    {
        private readonly EnviarDadosRenovacaoPageViewModel _viewModel;
        public DocumentoApoliceView(EnviarDadosRenovacaoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        private void SetFocusOnTapped(object sender, System.EventArgs e)
        {
          
        }

        private async void OpenGenericModal(object sender, System.EventArgs e)
        {
            // The modal text is identical to the one shown by the policy-number and CodigoCI
            // views.
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", "Esse dado é necessário para efetuar o pagamento junto a seguradora sem interferência humana. Os dados são criptografados e não solicitamos confirmações por outro meio que não seja o aplicativo ou o whatsapp oficial da Corretora Exemplo. "));
        }
    }
}
