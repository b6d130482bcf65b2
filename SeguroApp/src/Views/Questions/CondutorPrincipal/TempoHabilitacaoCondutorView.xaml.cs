/*
 * Drives the step where the main driver's age at first licence is entered into the
 * CondutorPrincipalViewModel held by FormularioAutoPageViewModel, which is the binding context.
 * Initialize sets the enabled flag from the current age, logs entry and focuses the txtIdade
 * field. OnFinished removes focus and logs leaving, and tapping the area refocuses the field.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Infrastructure.Renderers;
using SeguroApp.ViewModels;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;

namespace SeguroApp.Views.Questions.CondutorPrincipal
{
    using Services.Interfaces;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public partial class TempoHabilitacaoCondutorView : ContentView, IInitializeView, IFinishedView
    {
        private readonly FormularioAutoPageViewModel viewModel;

        public TempoHabilitacaoCondutorView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = this.viewModel = viewModel;
        }

        public Task Initialize()
        {
            int idade = viewModel.CondutorPrincipalViewModel.IdadePrimeiraHabilitacao;

            // Enabled only for ages 18 through 89: 17 gives false, 18 gives true, 90 gives false,
            // and an age of 0 also gives false.
            viewModel.CondutorPrincipalViewModel.IsEnabled = idade > 17 && idade < 90;

            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo TempoHabilitacao", new Dictionary<string, string> { ["Tela"] = "TempoHabilitacaoView", ["Evento"] = "Initialize" });

            txtIdade.Focus();

            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            txtIdade.Unfocus();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo TempoHabilitacao", new Dictionary<string, string> { ["Tela"] = "TempoHabilitacaoView", ["Evento"] = "OnFinished" });

            return Task.CompletedTask;
        }
        private void SetFocusOnTapped(object sender, System.EventArgs e)
        {
            if (!txtIdade.IsFocused)
            {
                txtIdade.Focus();
            }
        
        }
    }
}
