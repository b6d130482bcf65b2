/*
 * Drives the manufacturing-year question of the vehicle form, working through the shared form view
 * model. LoadAsync fetches the year options and logs an analytics event. A tap marks just the
 * tapped year as selected, logs the choice and then moves the form to its next step. ChangeStep
 * tells the caller whether the ZeroKMView step should be visible. The vehicle view model's IsBusy
 * flag keeps a second tap from being handled while one is in progress.
 */
using SeguroApp.Infrastructure.Base;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.VeiculoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnoFabricacaoView : ContentView, ILoadDataAsync, IChangeStep
    {
        private readonly FormularioAutoPageViewModel _viewModel;
        public AnoFabricacaoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            // The view and its bindings share one view-model instance, so values set in the
            // handlers show up on screen.
            BindingContext = _viewModel = viewModel;

        }

        public IDictionary<Type, bool> ChangeStep()
        {
            var visiblePages = new Dictionary<Type, bool>();

            if (_viewModel.VeiculoViewModel.MostraVeiculoZero())
            {
                visiblePages.Add(typeof(ZeroKMView), true);
            }
            else
            {
                // Before ZeroKMView is reported hidden, the vehicle is marked as used.
                _viewModel.VeiculoViewModel.MarcaCarroUsado();
                visiblePages.Add(typeof(ZeroKMView), false);
            }

            return visiblePages;
        }

        public async Task LoadAsync()
        {
            // Clears the busy flag so that taps after a reload are not rejected by the guard in
            // the tap handler.
            _viewModel.VeiculoViewModel.IsBusy = false;
            await _viewModel.VeiculoViewModel.GetAnosFabricacao();

            var analyticsService = DependencyService.Get<IAnalyticsService>();
            analyticsService.TrackInfo("Carregou as Opções do Campo AnoFabricacao", new Dictionary<string, string>
            {
                ["Tela"] = nameof(AnoFabricacaoView),
                ["Evento"] = nameof(LoadAsync)
            });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var viewModel = _viewModel.VeiculoViewModel;

            if (viewModel.AnoFabricacao == null || viewModel.IsBusy)
                return;

            try
            {
                viewModel.IsBusy = true;

                // ToList makes the lazy Select run, which is what clears IsSelected on every
                // option.
                viewModel.AnosFabricacao.Select(c => {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                var itemSelected = (BaseListItem)e.Item;

                if (itemSelected != null)
                {
                    itemSelected.IsSelected = true;
                }
                // Waits 350 ms with the new selection shown before logging and advancing.
                await Task.Delay(350);

                var analyticsService = DependencyService.Get<IAnalyticsService>();
                analyticsService.TrackInfo("Selecionou o AnosFabricacao", new Dictionary<string, string>
                {
                    ["Tela"] = nameof(AnoFabricacaoView),
                    ["Evento"] = nameof(ItemsListView_ItemTapped),
                    ["OpcaoEscolhida"] = itemSelected?.Descricao ?? ""
                });
            }
            catch (Exception ex)
            {
                var errorTracker = DependencyService.Get<IErrorService>();
                errorTracker.TrackError(ex, "Erro Selecionando Ano Modelo");
            }
            finally
            {
                // Runs even after an error, so the flag is reset and NextStep is still awaited. An
                // exception from NextStep is not caught here.
                viewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
