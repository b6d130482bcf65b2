/*
 * Shows the truck form's risk-management question: LoadAsync fills the shared CaminhaoViewModel
 * with the options, and a tap marks only the tapped option selected, then moves the form on.
 * IsBusy keeps overlapping taps from running together.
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
    public partial class GerenciarRiscosView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;
        public GerenciarRiscosView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext  = _viewModel = viewModel;
        }
        public async Task LoadAsync()
        {
            await _viewModel.CaminhaoViewModel.GetOpcoesGerenciamentoRisco();
        }
        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while GerenciamentoRisco is null or another tap is still being
            // handled.
            if (_viewModel.CaminhaoViewModel.GerenciamentoRisco == null || _viewModel.CaminhaoViewModel.IsBusy) return;
            try
            {
                _viewModel.CaminhaoViewModel.IsBusy = true;
                // ToList forces the lazy Select to run, so every option's IsSelected is really
                // cleared before the new choice is set.
                _viewModel.CaminhaoViewModel.OpcoesGerenciamentoRisco.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                var selected = (ChaveValorViewModel)e.Item;

                if (selected != null)
                {
                    selected.IsSelected = true;

                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando gerenciamento Risco");
            }
            finally
            {
                // This also runs after a caught error, so IsBusy is reset and NextStep is called
                // either way.
                _viewModel.CaminhaoViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
