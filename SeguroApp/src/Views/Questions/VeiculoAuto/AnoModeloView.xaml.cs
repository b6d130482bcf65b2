/*
 * Shows the model-year options of the auto form, bound to the shared form view model it is given.
 * LoadAsync fills the options through the vehicle view model. A tap marks one option as selected,
 * logs it, waits briefly and then advances the form with NextStep, while IsBusy blocks overlapping
 * taps.
 */
using SeguroApp.Infrastructure.Base;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.VeiculoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnoModeloView : ContentView, ILoadDataAsync
    {
        private readonly ViewModels.Formularios.FormularioAutoPageViewModel _viewModel;
        public AnoModeloView(ViewModels.Formularios.FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            // The same instance is the binding context and the field the handlers use.
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.VeiculoViewModel.GetAnosModelo();
            Xamarin.Forms.DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo AnoModelo", new Dictionary<string, string> { { "Tela", "AnoModeloView" }, { "Evento", "LoadAsync" }});
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap is ignored while AnoModelo is null or an earlier tap is still being handled.
            if (_viewModel.VeiculoViewModel.AnoModelo == null || _viewModel.VeiculoViewModel.IsBusy)
                return;

            try
            {

                _viewModel.VeiculoViewModel.IsBusy = true;
                // ToList forces the lazy Select to run, so every option is deselected before the
                // tapped one is marked.
                _viewModel.VeiculoViewModel.AnosModelo.Select(c => { c.IsSelected = false; return c; }).ToList();

                var result = (BaseListItem)e.Item;

                if(result != null)
                {
                    result.IsSelected = true;
                }

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o AnoModelo",
                    new Dictionary<string, string> { { "Tela", "AnoModeloView" }, { "Evento", "ItemsListView_ItemTapped" }, { "OpcaoEscolhida", result?.Descricao ?? "" }});

                // Waits 350 ms before the finally block advances the step.
                await Task.Delay(350);
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Ano Modelo");
            }
            finally
            {
                // This runs even after an exception, so busy is cleared and NextStep is still
                // called.
                _viewModel.VeiculoViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
