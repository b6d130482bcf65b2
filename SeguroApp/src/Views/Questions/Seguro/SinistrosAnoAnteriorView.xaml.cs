/*
 * Manages the field for claims in the prior year. Initialize turns IsEnabled on only when
 * SinistrosAnoAnterior has a value and focuses the entry. OnFinished releases focus, and a tap on
 * the view refocuses the entry. Both lifecycle methods do their work synchronously and log an
 * analytics event.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SinistrosAnoAnteriorView : ContentView, IInitializeView, IFinishedView
    {
        private readonly FormularioAutoPageViewModel viewModel;

        public SinistrosAnoAnteriorView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = this.viewModel = viewModel;
        }

        public System.Threading.Tasks.Task Initialize()
        {
            // IsEnabled stays false until SinistrosAnoAnterior holds a value, and any non-null
            // value enables it.
            viewModel.SeguroViewModel.IsEnabled = (viewModel.SeguroViewModel.SinistrosAnoAnterior != null);
            txtSinistros.Focus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo SinistrosAnoAnterior", new System.Collections.Generic.Dictionary<string, string> { { "Tela", "SinistrosAnoAnteriorView" }, { "Evento", "Initialize" } });
            // Nothing is awaited, so the method returns an already completed task instead of being
            // marked async.
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public async System.Threading.Tasks.Task OnFinished()
        {
            // unfocus the control
            txtSinistros.Unfocus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo SinistrosAnoAnterior", new System.Collections.Generic.Dictionary<string, string> { { "Tela", "SinistrosAnoAnteriorView" }, { "Evento", "OnFinished" } });
            await System.Threading.Tasks.Task.CompletedTask;
        }

        void SetFocusOnTapped(object sender, System.EventArgs e)
        {
            // Focus is requested only when the entry lacks it, so repeated taps do nothing.
            if (!txtSinistros.IsFocused)
            {
                txtSinistros.Focus();
            }
        }
    }
}
