/*
 * Shows truck equipment options bound to a shared form view model, loads them through LoadAsync,
 * and on a tap makes the tapped option the only selected one before moving the form to its next
 * step.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Caminhao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EquipamentoView : ContentView, ILoadDataAsync
    {
        readonly FormularioAutoPageViewModel _viewModel;

        public EquipamentoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.CaminhaoViewModel.GetOpcoesEquipamento();
        }

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Ignores taps while an earlier tap is still being handled or when no equipment object
            // exists.
            if (_viewModel.CaminhaoViewModel.Equipamento is null || _viewModel.CaminhaoViewModel.IsBusy)
                return;

            try
            {
                _viewModel.CaminhaoViewModel.IsBusy = true;

                // ToList forces the lazy Select to run, so every option's IsSelected is cleared;
                // without it nothing would change.
                _viewModel.CaminhaoViewModel.OpcoesEquipamento.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                if (e.Item is ChaveValorViewModel chave)
                    chave.IsSelected = true;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando equipamento");
            }
            finally
            {
                _viewModel.CaminhaoViewModel.IsBusy = false;
                // Runs in finally, so the form advances even when selecting failed and the error
                // was logged.
                await _viewModel.NextStep();
            }
        }
    }
}
