/*
 * When initialized, this view logs an analytics event and then asks its injected view model to
 * sign the proposal. Exceptions from signing are reported to the error service rather than
 * propagated, so callers of Initialize see it complete normally.
 */
using System;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;

namespace SeguroApp.Views.SucessSteps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuccessAssinarPropostaStep : ContentView, IPageWithoutContent, IInitializeView
    {
        private readonly AssinarPropostaViewModel _viewModel;

        public SuccessAssinarPropostaStep(AssinarPropostaViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
        }

        public async Task Initialize()
        {
            try
            {
                DependencyService.Get<IAnalyticsService>().TrackInfo("Iniciou envio de assinatura Proposta",
                     new Dictionary<string, string>
                     {
                        { "Tela", "SuccessAssinarPropostaStep"},
                        { "Evento", "Initialize"},
                     });
                // The analytics call comes first, so the start event is recorded even when signing
                // later throws.
                await _viewModel.AssinarProposta();
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro assinando a Proposta");
            }
            finally
            {
                // Runs after success or failure, so the view model's busy state always ends.
                _viewModel.IsBusy = false;
            }
        }
    }
}
