/*
 * Shows the truck cargo question. LoadAsync fills the form view model's cargo options, and tapping
 * one makes it the only selected option before moving the form to its next step. The same view
 * model is the binding context and holds the busy flag and step logic used here.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SeguroApp.ViewModels.Formularios;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;

namespace SeguroApp.Views.Questions.Caminhao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CargaView : ContentView, ILoadDataAsync
    {
        #region Construtor

        private readonly FormularioAutoPageViewModel _viewModel;

        public CargaView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = this._viewModel = viewModel;
        }

        #endregion

        #region Metodos ILoad

        public async Task LoadAsync()
        {
            await _viewModel.CaminhaoViewModel.GetOpcoesCarga();
        }

        #endregion

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Ignores taps while one is in progress or Carga is null, so no selection or step
            // change happens.
            if (this._viewModel.CaminhaoViewModel.Carga == null || this._viewModel.CaminhaoViewModel.IsBusy)
                return;

            try
            {
                _viewModel.CaminhaoViewModel.IsBusy = true;

                // ToList forces the lazy Select to run; without it no option is cleared.
                this._viewModel.CaminhaoViewModel.OpcoesCarga
                .Select(c => { c.IsSelected = false; return c; })
                .ToList();

                var item = (ChaveValorViewModel)e.Item;
                if (item != null) item.IsSelected = true;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Carga");
            }
            finally
            {
                this._viewModel.CaminhaoViewModel.IsBusy = false;
                // Runs in finally, so the form advances even when selecting threw.
                await this._viewModel.NextStep();
            }
        }
    }
}
