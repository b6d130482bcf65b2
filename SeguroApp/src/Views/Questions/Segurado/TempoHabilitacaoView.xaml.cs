/*
 * Captures, as one step of the insured-person questions, the age at which the insured first got a
 * driving licence. Initialize enables the step only for a plausible age, focuses the entry and
 * logs entry to analytics. OnFinished copies the insured's data to the main driver when the
 * insured is that driver, then drops focus and logs the exit.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Segurado
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TempoHabilitacaoView : ContentView, IInitializeView, IFinishedView
    {
        private readonly FormularioAutoPageViewModel viewModel;

        public TempoHabilitacaoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = this.viewModel = viewModel;
        }

        public Task Initialize()
        {
            var idade = viewModel.SeguradoViewModel.IdadePrimeiraHabilitacao;
            // Both bounds are strict, so only ages 18 to 89 enable the step: 17 and 90 both give
            // false.
            viewModel.SeguradoViewModel.IsEnabled = idade > 17 && idade < 90;

            txtIdade.Focus();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo TempoHabilitação Segurado", new Dictionary<string, string>()
            {
                {"Tela","TempoHabilitacaoView" },
                {"Evento","Initialize"}
            });

            return Task.CompletedTask;
        }

        public async Task OnFinished()
        {
            // The flag is false when the insured is also the main driver, and only then are the
            // insured's data copied over.
            if (!viewModel.SeguradoViewModel.CondutorPrincipalEhOutraPessoa)
            {
                viewModel.ClonarSeguradoCondutorPrincipal();
            }

            txtIdade.Unfocus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo TempoHabilitacao Segurado", new Dictionary<string, string>()
            {
                {"Tela","TempoHabilitacaoView" },
                {"Evento","OnFinished"}
            });
            // Awaiting an already completed task, so the method finishes synchronously.
            await Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, EventArgs e)
        {
            // The check skips a redundant Focus call when the entry already has focus.
            if (!txtIdade.IsFocused)
                txtIdade.Focus();
        }
    }
}
