/*
 * Loads the vehicle model options into the shared form view model and handles a tap on one of
 * them. The tap clears every option's selection, marks the tapped item, logs the choice to
 * analytics and then advances the form. The view model passed in is both the binding context and
 * the holder of the shared state: the option list, the current Modelo and an IsBusy flag that
 * blocks overlapping taps.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Base;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SeguroApp.Infrastructure.Interfaces;

namespace SeguroApp.Views.Questions.VeiculoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModeloView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;
        public ModeloView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.VeiculoViewModel.GetModelos();

            DependencyService.Get<IAnalyticsService>()
                .TrackInfo("Carregou as Opções do Campo Modelo", new()
                {
                    { "Tela", "ModeloView" },
                    { "Evento", "LoadAsync" }
                });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap is ignored while Modelo is null or an earlier tap is still being handled, so
            // the form neither changes its selection nor advances.
            if (_viewModel.VeiculoViewModel.Modelo is null ||
                _viewModel.VeiculoViewModel.IsBusy)
                return;

            try
            {
                _viewModel.VeiculoViewModel.IsBusy = true;
                // ToList forces the deferred Select to run, so every option's IsSelected is
                // cleared before the tapped one is set.
                _viewModel.VeiculoViewModel.Modelos.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                // A null item passes through the cast as null and is skipped below; an item of any
                // other type throws, and the catch logs it.
                var item = (BaseListItem)e.Item;
                if (item != null)
                    item.IsSelected = true;

                DependencyService.Get<IAnalyticsService>()
                    .TrackInfo("Selecionou o Modelo", new()
                    {
                        { "Tela", "ModeloView" },
                        { "Evento", "ItemsListView_ItemTapped" },
                        { "OpcaoEscolhida", item?.Descricao ?? "" }
                    });
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Houve um erro ao selecionar Modelo");
            }
            finally
            {
                // The finally block resets IsBusy and awaits NextStep even when the selection
                // threw.
                _viewModel.VeiculoViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
