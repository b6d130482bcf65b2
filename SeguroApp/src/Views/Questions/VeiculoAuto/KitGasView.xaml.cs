/*
 * Shows the auto form's gas-kit options, loads them on demand, and on a tap marks only the tapped
 * option as selected, logs the choice and moves the form forward. The view and its bindings share
 * one FormularioAutoPageViewModel, and that view model's IsBusy flag keeps taps from overlapping.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.VeiculoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KitGasView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public KitGasView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            // The same instance is both the binding source and the object the handlers read, so
            // bindings and code see the same state.
            BindingContext = this._viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.VeiculoViewModel.GetOpcoesKitGas();

            var analytics = DependencyService.Get<IAnalyticsService>();
            analytics.TrackInfo("Carregou as Opções do Campo KitGas", new Dictionary<string, string>
            {
                { "Tela", "KitGasView" },
                { "Evento", "LoadAsync" },
            });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Ignores the tap while KitGas is null or while an earlier tap is still being handled.
            if (_viewModel.VeiculoViewModel.KitGas == null || _viewModel.VeiculoViewModel.IsBusy) return;

            try
            {
                _viewModel.VeiculoViewModel.IsBusy = true;

                // ToList forces the lazy Select to run; without it no option would be cleared.
                _viewModel.VeiculoViewModel.OpcoeskitGas.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                // The cast throws if the item is not a ChaveValorViewModel; the catch logs the
                // error and the finally block still advances the form.
                var selectedItem = (ChaveValorViewModel)e.Item;
                if (selectedItem != null)
                {
                    selectedItem.IsSelected = true;
                }

                var analytics = DependencyService.Get<IAnalyticsService>();
                analytics.TrackInfo("Selecionou o KitGas", new Dictionary<string, string>
                {
                    { "Tela", "KitGasView" },
                    { "Evento", "ItemsListView_ItemTapped" },
                    { "OpcaoEscolhida", selectedItem?.Key + "-" + selectedItem?.Value + "-" + selectedItem?.Descricao },
                });
            }
            catch (Exception ex)
            {
                var errorService = DependencyService.Get<IErrorService>();
                errorService.TrackError(ex, "Erro Selecionando KitGas");
            }
            finally
            {
                // Runs after success or error, so the flag is reset and the next step is taken
                // either way.
                _viewModel.VeiculoViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
