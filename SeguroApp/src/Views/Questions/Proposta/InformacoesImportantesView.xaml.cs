using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Proposta
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformacoesImportantesView : ContentView, IInitializeView, IFinishedView
    {
        private readonly AssinarPropostaViewModel _viewModel;

        public InformacoesImportantesView(AssinarPropostaViewModel viewModel)
        {
            InitializeComponent();
            // The view model is shared with the other steps of the signing flow, and this view
            // binds to that same instance.
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            // The analytics service is looked up on every call, so it must be registered before
            // the first step runs.
            var analytics = DependencyService.Get<IAnalyticsService>();

            analytics.TrackInfo("Entrou no Campo Nome Impresso Cartão", new System.Collections.Generic.Dictionary<string, string>
            {
                {"Tela", "NomeView" },
                {"Evento", "Initialize" }
            });

            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            var analytics = DependencyService.Get<IAnalyticsService>();

            analytics.TrackInfo("Saiu do Campo Nome Impresso Cartão", new System.Collections.Generic.Dictionary<string, string>
            {
                {"Tela", "NomeView" },
                {"Evento", "OnFinished" }
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// This is an async void event handler, so an exception thrown by the launcher is not
        /// caught here.
        /// </summary>
        private async void LinkSusep_Tapped(object sender, System.EventArgs e)
        {
            await Launcher.OpenAsync("https://www.susep.gov.br");
        }
    }
}
