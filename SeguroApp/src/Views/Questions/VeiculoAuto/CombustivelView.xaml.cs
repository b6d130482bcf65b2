/*
 * Shows the fuel-type question of the car form and records the user's pick. LoadAsync fills the
 * options from the shared form view model, which is also the binding context. A tap clears every
 * option, marks the tapped one and logs the choice, then always moves the form to the next step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.VeiculoAuto
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CombustivelView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public CombustivelView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
        }
        
        public async Task LoadAsync()
        {
            // The options are awaited before the analytics event, so the event is only sent once
            // loading has finished.
            await _viewModel.VeiculoViewModel.GetOpcoesCombustiveis();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Combustivel",
                new Dictionary<string, string> {{"Tela", nameof(CombustivelView)}, {"Evento", nameof(LoadAsync)}});
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Returning here skips the finally block, so the form does not advance.
            if (_viewModel.VeiculoViewModel.Combustivel == null || _viewModel.VeiculoViewModel.IsBusy)
                return;

            try
            {
                _viewModel.VeiculoViewModel.IsBusy = true;

                // ToList forces the deferred Select to run; without it no item would be cleared
                // and earlier picks would stay selected.
                _viewModel.VeiculoViewModel.Combustiveis.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                var selecionado = (ChaveValorViewModel) e.Item;
                if (selecionado != null)
                    selecionado.IsSelected = true;

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o Combustivel",
                    new Dictionary<string, string>
                    {
                        {"Tela", nameof(CombustivelView)}, {"Evento", nameof(ItemsListView_ItemTapped)},
                        {"OpcaoEscolhida", selecionado?.Key + "-" + selecionado?.Value + "-" + selecionado?.Descricao}
                    });
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Combustivel");
            }
            finally
            {
                _viewModel.VeiculoViewModel.IsBusy = false;
                // This runs after a successful pick or a caught error, so the form advances either
                // way.
                await _viewModel.NextStep();
            }
        }
    }
}
