/*
 * Overnight postcode question step. Initialize allows progression only if the stored CEP passes
 * ValidaCEP, focuses the entry and logs the visit. OnFinished drops focus and logs the exit.
 * Tapping the surrounding area refocuses the entry, and two handlers open modal help pages
 * explaining why the CEP is asked for and how it is used.
 */
using PerfilApi.Domain.Validator;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.VeiculoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CepPerNoiteView : ContentView, IInitializeView, IFinishedView
    {
        private readonly FormularioAutoPageViewModel _viewModel;
        public CepPerNoiteView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            var cep = _viewModel.VeiculoViewModel.CepPernoite;

            // Computed from the value already held, so returning to this step with a valid CEP
            // keeps it enabled.
            _viewModel.VeiculoViewModel.IsEnabled = ValidaCEP.IsValid(cep);

            // Focusing on arrival lets the user type the postcode straight away.
            txtCepPernoite.Focus();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo CepPerNoite", new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "CepPerNoiteView" }, { "Evento", "Initialize" } });

            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            // Drops focus before the form moves to the next step.
            txtCepPernoite.Unfocus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo CepPerNoite", new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "CepPerNoiteView" }, { "Evento", "OnFinished" } });
            return Task.CompletedTask;
        }

        void SetFocusOnTapped(object sender, EventArgs e)
        {
            // Focuses only when the entry is not already focused, so repeated taps do nothing
            // extra.
            if (!txtCepPernoite.IsFocused)
                txtCepPernoite.Focus();
        }

        private async void OpenHelpModal(object sender, EventArgs e)
        {
            // The help title and text are fixed here.
            await Navigation.PushModalAsync(new HelpModalPage(
                title: "Por que tenho que informar o CEP?",
                description: "O CEP é um campo obrigatório. O modelo de risco onde é calculado o valor do seu seguro utiliza o CEP onde o veículo passa todas as noites."
                )
                );
        }

        private async void OpenLGPDModal(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage(
                title: "Como a Corretora Modelo irá utilizar o CEP?",
                description: "Usaremos o CEP pernoite único e exclusivamente para cotação, transmissão e renovação do seu seguro."));
        }
    }
}
