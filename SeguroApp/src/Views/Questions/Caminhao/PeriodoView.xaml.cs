/*
 * Shows the truck period question, bound to the shared form page view model, and loads its options
 * when asked. A tap clears every option's selection, marks the tapped item, then moves the form
 * on. IsBusy on the truck view model blocks overlapping taps.
 */
using System;
using System.Linq;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Caminhao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeriodoView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public PeriodoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            // The field and the binding context hold the same instance, so the XAML bindings and
            // the tap handler see the same state.
            BindingContext =  _viewModel = viewModel;
        }

        public async System.Threading.Tasks.Task LoadAsync()
        {
            await _viewModel.CaminhaoViewModel.GetOpcoesPeriodo();
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while Periodo is null or while an earlier tap is still being
            // handled.
            if (_viewModel.CaminhaoViewModel.Periodo == null || _viewModel.CaminhaoViewModel.IsBusy)
            {
                return;
            }
            try
            {
                _viewModel.CaminhaoViewModel.IsBusy = true;

                // ToList forces the lazy Select to run; without it, no option would be unselected.
                _viewModel.CaminhaoViewModel.OpcoesPeriodo.Select((c) =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                if(e.Item is ChaveValorViewModel model)
                {
                    model.IsSelected = true;
                }

            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Periodo");

            }
            finally
            {
                // Runs even after an exception, so IsBusy is reset and NextStep is still called.
                _viewModel.CaminhaoViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
