/*
 * Binds a policy-number entry screen to the renewal view model and handles its lifecycle.
 * Initialize logs an analytics entry event and focuses the entry, and OnFinished unfocuses it and
 * logs an exit event. Tapping the surrounding area refocuses the entry, and a help action opens a
 * modal explaining why the data is requested and how it is used.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;

namespace SeguroApp.Views.Questions.EnviarDadosRenovacao
{
    public partial class ApoliceView : ContentView, IInitializeView, IFinishedView
    {
        private readonly EnviarDadosRenovacaoPageViewModel _viewModel;
        public ApoliceView(EnviarDadosRenovacaoPageViewModel viewModel)
        {
            InitializeComponent();
            // The view model passed in becomes the binding context, so the entry's bindings read
            // and write the caller's object rather than a private copy.
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo Apólice", new Dictionary<string, string> { { "Tela", "ApoliceView" }, { "Evento", "Initialize" } });

            txtNumeroApolice.Focus();

            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            txtNumeroApolice.Unfocus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo Apólice", new Dictionary<string, string> { { "Tela", "ApoliceView" }, { "Evento", "OnFinished" } });

            return Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, System.EventArgs e)
        {
            // The focus check avoids calling Focus again when the entry already has it, so
            // repeated taps do nothing.
            if (!txtNumeroApolice.IsFocused)
                txtNumeroApolice.Focus();
        }

        private async void OpenGenericModal(object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", "Esse dado é necessário para efetuar o pagamento junto a seguradora sem interferência humana. Os dados são criptografados e não solicitamos confirmações por outro meio que não seja o aplicativo ou o whatsapp oficial da Corretora Exemplo. "));
        }
    }
}
