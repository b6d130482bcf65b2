/*
 * Shows the vehicle version options held by the shared auto-form view model and lets the user pick
 * one. LoadAsync fills the list, and a tap marks one option as selected, logs it to analytics and
 * moves the form on. The view model passed in becomes the binding context, so the list and the
 * busy flag are shared with the rest of the form.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Base;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.VeiculoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VersoesVeiculoView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public VersoesVeiculoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            this.BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await this._viewModel.VeiculoViewModel.GetVersoesVeiculo();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo VersoesVeiculo", new System.Collections.Generic.Dictionary<string, string>
            {
                { "Tela", "VersoesVeiculoView" },
                { "Evento", "LoadAsync" },
            });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Ignores taps when no vehicle is set or an earlier tap is still being handled.
            if (_viewModel.VeiculoViewModel.Veiculo == null || _viewModel.VeiculoViewModel.IsBusy)
                return;

            try
            {
                _viewModel.VeiculoViewModel.IsBusy = true;

                // ToList forces the deferred Select to run, so every option is cleared before the
                // tapped one is marked; without it no flag would change.
                _viewModel.VeiculoViewModel.Versoes.Select(
                        c =>
                        {
                            c.IsSelected = false;
                            return c;
                        }).ToList();

                var veiculoBase = (BaseListItem)e.Item;

                if (veiculoBase != null) veiculoBase.IsSelected = true;

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o VersoesVeiculo", new System.Collections.Generic.Dictionary<string, string>
                {
                    { "Tela", "VersoesVeiculoView" },
                    { "Evento", "ItemsListView_ItemTapped" },
                    { "OpcaoEscolhida", veiculoBase?.Descricao ?? ""}
                });

            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Houve um erro ao selecionar Versões");
            }
            finally
            {
                _viewModel.VeiculoViewModel.IsBusy = false;
                // Runs in finally, so the form moves on even when selection threw and was logged;
                // IsBusy is reset first.
                await _viewModel.NextStep();
            }

        }
    }
}
