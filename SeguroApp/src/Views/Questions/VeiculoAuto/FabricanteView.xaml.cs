/*
 * Shows the vehicle manufacturer step of the auto insurance form, bound to the shared form view
 * model. LoadAsync fills the manufacturer list through the vehicle sub-view-model and logs an
 * analytics event. Tapping an item clears every selection, marks the tapped entry, logs the choice
 * and then moves the form to its next step, with the vehicle view model's IsBusy flag blocking
 * overlapping taps.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System;
using System.Linq;
using System.Collections.Generic;
using SeguroApp.ViewModels.Formularios.Auto;

namespace SeguroApp.Views.Questions.VeiculoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]      
    public partial class FabricanteView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;
        public FabricanteView(FormularioAutoPageViewModel viewModel)
        {     
            this.InitializeComponent();
            this.BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            // The event below is logged only if loading finishes without throwing.
            await _viewModel.VeiculoViewModel.GetFabricantes();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Fabricante",
                 new Dictionary<string, string>
                 {
                     {"Tela", nameof(FabricanteView)},
                     {"Evento", nameof(LoadAsync)},
                 });
        }
        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while another tap is being handled, or while the vehicle view
            // model's Fabricante is still null.
            if (_viewModel.VeiculoViewModel.Fabricante == null || _viewModel.VeiculoViewModel.IsBusy)
                return;

            try
            {
                _viewModel.VeiculoViewModel.IsBusy = true;

                // Select is lazy, so ToList is what actually runs the lambda and clears IsSelected
                // on every entry.
                _viewModel.VeiculoViewModel.Fabricantes.Select(c => { c.IsSelected = false; return c; }).ToList();

                if (e.Item is FabricanteViewModel fabricanteSelecionado)
                {
                    fabricanteSelecionado.IsSelected = true;
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o Fabricante",
                        new Dictionary<string, string>
                        {
                            {"Tela", nameof(FabricanteView)},
                            {"Evento", nameof(ItemsListView_ItemTapped)},
                            {"OpcaoEscolhida", fabricanteSelecionado.Nome + "-" + fabricanteSelecionado.Descricao},
                        });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Houve um erro ao selecionar fabricante");
            }
            finally
            {
                _viewModel.VeiculoViewModel.IsBusy = false;
                // Running in finally means the form advances even when marking or logging throws,
                // or when the tapped item is not a FabricanteViewModel.
                await _viewModel.NextStep();
            }
        }
    }
}
