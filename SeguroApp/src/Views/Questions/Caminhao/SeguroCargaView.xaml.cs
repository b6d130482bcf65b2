/*
 * Shows truck cargo insurance options from the shared form view model; LoadAsync fills the list,
 * and a tap selects one option and moves the form to its next step.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Caminhao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SeguroCargaView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;
        public SeguroCargaView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.CaminhaoViewModel.GetOpcoesSeguroCarga();
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while busy or when SeguroCarga is null; this return sits outside
            // the try, so the form does not advance.
            if (_viewModel.CaminhaoViewModel.SeguroCarga == null || _viewModel.CaminhaoViewModel.IsBusy) return;

            try
            {
                _viewModel.CaminhaoViewModel.IsBusy = true;

                // ToList forces the lazy Select to run, clearing IsSelected on every option before
                // the tapped one is marked.
                _viewModel.CaminhaoViewModel.OpcoesSeguroCarga.Select(c => { c.IsSelected = false; return c; }).ToList();

                var item = (ChaveValorViewModel)e.Item;
                if (item != null)
                    item.IsSelected = true;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Seguro Carga");
            }
            finally
            {
                // Runs even after a logged exception, so the form advances regardless.
                _viewModel.CaminhaoViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
