/*
 * Shows the distance-to-work options as a single-choice list step of the auto form. LoadAsync has
 * the shared SeguroViewModel fetch the options. A tap clears IsSelected on every option, marks the
 * tapped one, logs the choice and then moves the form forward with NextStep. The IsBusy flag on
 * SeguroViewModel blocks overlapping taps while one is being handled.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SeguroApp.Views.Questions.Seguro
{
    public partial class DistanciaAteTrabalhoView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;
        public DistanciaAteTrabalhoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }
        public async Task LoadAsync()
        {
            await _viewModel.SeguroViewModel.GetOpcoesDistanciaAteTrabalho();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Distancia até o Trabalho", new Dictionary<string, string>() { { "Tela", "DistanciaAteTrabalhoView" }, { "Evento", "LoadAsync" } });
        }

        /// <summary>
        /// Because this handler is async void, an exception thrown by NextStep in the finally block
        /// escapes it rather than reaching the catch below.
        /// </summary>
        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // When DistanciaAteTrabalho is null, the tap neither changes the selection nor
            // advances the form.
            if (_viewModel.SeguroViewModel.DistanciaAteTrabalho == null)
                return;

            if (_viewModel.SeguroViewModel.IsBusy)
                return;

            try
            {
                _viewModel.SeguroViewModel.IsBusy = true;

                // Select is run only for its side effect, and ToList forces the lazy query to
                // execute. Without it, previous selections would stay marked.
                _viewModel.SeguroViewModel.OpcoesDistanciaAteTrabalho.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                // The cast throws if the tapped item is not a ChaveValorViewModel, and the catch
                // below records that error.
                var item = (ChaveValorViewModel)e.Item;
                if (item != null)
                {
                    item.IsSelected = true;
                }
                // The null-conditionals make the logged choice "--" when the item is null.
                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o Distancia Ate Trabalho", new Dictionary<string, string>() { { "Tela", "DistanciaAteTrabalhoView" }, { "Evento", "ItemsListView_ItemTapped" }, { "OpcaoEscolhida", item?.Key + "-" + item?.Value + "-" + item?.Descricao } });
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Distancia Ate Trabalho");
            }
            finally
            {
                // This runs even after a caught exception, so the flag is always released and the
                // form advances whether or not the selection succeeded.
                _viewModel.SeguroViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
