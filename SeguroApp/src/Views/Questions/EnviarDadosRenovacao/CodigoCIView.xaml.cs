/*
 * Binds the CodigoCI entry screen to the renewal view model and manages its lifecycle like the
 * policy-number view. Initialize focuses the entry before logging an analytics entry event, and
 * OnFinished unfocuses it and then logs the exit event. A tap on the container refocuses the
 * entry, and a help action pushes a modal with a fixed explanation of the data's use.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;

namespace SeguroApp.Views.Questions.EnviarDadosRenovacao
{
    public partial class CodigoCIView : ContentView, IInitializeView, IFinishedView
    {
        private readonly EnviarDadosRenovacaoPageViewModel _viewModel;
        public CodigoCIView(EnviarDadosRenovacaoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            txtCodigoCI.Focus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo CodigoCI", new Dictionary<string, string> { { "Tela", "CodigoCIView" }, { "Evento", "Initialize" } });

            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            txtCodigoCI.Unfocus();
            // The unfocus runs before the exit event, so the keyboard is dismissed even if the
            // analytics call throws.
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo CodigoCI", new Dictionary<string, string> { { "Tela", "CodigoCIView" }, { "Evento", "OnFinished" } });

            return Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, System.EventArgs e)
        {
            if (!txtCodigoCI.IsFocused)
                txtCodigoCI.Focus();
        }

        /// <summary>
        /// This is async void because it is an event handler, and the modal is pushed through this
        /// view's Navigation.
        /// </summary>
        private async void OpenGenericModal(object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", "Esse dado é necessário para efetuar o pagamento junto a seguradora sem interferência humana. Os dados são criptografados e não solicitamos confirmações por outro meio que não seja o aplicativo ou o whatsapp oficial da Corretora Exemplo. "));
        }
    }
}
