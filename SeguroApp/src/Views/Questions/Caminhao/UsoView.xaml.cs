/*
 * Shows the truck-use question of the auto form and records the tapped option as the single
 * selection. LoadAsync fills the options through the shared form view model, and the tap handler
 * uses that view model's busy flag to block overlapping taps. After a handled tap, even a failed
 * one, the form moves to its next step.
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
    public partial class UsoView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public UsoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.CaminhaoViewModel.GetOpcoesUso();
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Returns before the try block, so an ignored tap neither changes the selection nor
            // advances the form.
            if (_viewModel.CaminhaoViewModel.Uso == null
                || _viewModel.CaminhaoViewModel.IsBusy)
            {
                return;
            }

            try
            {
                _viewModel.CaminhaoViewModel.IsBusy = true;

                // ToList forces the lazy Select to run, which clears every option's flag. Without
                // it the lambda would never execute.
                _viewModel.CaminhaoViewModel.OpcoesUso
                    .Select(c =>
                    {
                        c.IsSelected = false;
                        return c;
                    })
                    .ToList();

                // A tapped item of another type makes this cast throw, and the catch below logs
                // the error.
                ChaveValorViewModel item = (ChaveValorViewModel)e.Item;
                if (item != null)
                {
                    item.IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                DependencyService
                            .Get<IErrorService>()
                            .TrackError(ex, $"Erro Selecionando Opção uso");
            }
            finally
            {
                _viewModel.CaminhaoViewModel.IsBusy = false;
                // Runs in finally, so busy is cleared first and the form advances even after a
                // logged error.
                await _viewModel.NextStep();
            }
        }
    }
}
