/*
 * Form step that shares the auto form view model as its binding context, loads the moto club
 * membership options in LoadAsync, and on a tap marks only the tapped option as selected before
 * advancing the form.
 */
using System;
using System.Linq;

using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssociadoMotoClubeView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public AssociadoMotoClubeView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.SeguroViewModel.GetOpcoesAssociadoMotoClube();
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Ignores taps while busy or while AssociadoMotoClube is null, so a repeated tap
            // cannot start an overlapping selection.
            if (_viewModel.SeguroViewModel.AssociadoMotoClube == null || _viewModel.SeguroViewModel.IsBusy) return;

            try
            {
                _viewModel.SeguroViewModel.IsBusy = true;

                // ToList forces the lazy Select to run, and that run is what clears every option's
                // IsSelected.
                _viewModel.SeguroViewModel.OpcoesAssociadoMotoClube.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                var item = (ChaveValorViewModel)e.Item;

                if (item != null)
                    item.IsSelected = true;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Associado moto clube");
            }
            finally
            {
                // Runs even after a logged error, so the form still moves on.
                _viewModel.SeguroViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
