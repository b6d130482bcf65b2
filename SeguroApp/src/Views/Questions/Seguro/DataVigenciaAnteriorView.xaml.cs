/*
 * Shows the date step for when the previous policy ended, bound to the shared form view model that
 * the other question views also use. Initialize reads the stored end date, enables the step only
 * when that date is in the future, focuses the date entry and logs an analytics event. OnFinished
 * reverses the focus and logs that the step was left.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PerfilApi.Domain.Validator;
using Xamarin.Forms;

namespace SeguroApp.Views.Questions.Seguro
{
    public partial class DataVigenciaAnteriorView : ContentView, IInitializeView, IFinishedView
    {
        private readonly FormularioAutoPageViewModel _viewModel;
        public DataVigenciaAnteriorView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }
        public async Task Initialize()
        {
            var data = _viewModel.SeguroViewModel.VigenciaFinalAnterior;
            // This is recomputed each time Initialize runs, and nothing in this file updates it
            // while the date is being edited.
            _viewModel.SeguroViewModel.IsEnabled = ValidaData.IsFutureDate(data);
            txtDataFinalVigencia.Focus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo Data Vigencia", new Dictionary<string, string>() { { "Tela", "DataVigenciaAnteriorView" }, { "Evento", "Initialize" } });
            // The body is synchronous, so awaiting a completed task only satisfies the async Task
            // signature.
            await Task.CompletedTask;
        }
        public Task OnFinished()
        {
            txtDataFinalVigencia.Unfocus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo Data Vigencia", new Dictionary<string, string>() { { "Tela", "DataVigenciaAnteriorView" }, { "Evento", "OnFinished" } });
            return Task.CompletedTask;
        }
        private void SetFocusOnTapped(object sender, System.EventArgs e)
        {
            // This guard skips calling Focus when the entry already has focus.
            if (!txtDataFinalVigencia.IsFocused)
            {
                txtDataFinalVigencia.Focus();
            }
        }
    }
}
