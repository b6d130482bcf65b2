/*
 * Lets the user pick a tax-exemption option from a list, using the form view model shared across
 * the form's steps. LoadAsync loads the options and logs an analytics event. A tap clears every
 * option's selection, marks the tapped option, logs the choice and then advances the form. The
 * busy flags on SeguroViewModel and VeiculoViewModel are shared state that blocks overlapping
 * taps.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IsencaoFiscalView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;
        public IsencaoFiscalView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.SeguroViewModel.GetOpcoesIsencaoFiscal();
            DependencyService.Get<IAnalyticsService>().TrackInfo(
            "Carregou as Opções do Campo Isenção Fiscal",
            new Dictionary<string, string>
            {
                    { "Tela", "PcdView" },
                    { "Evento", "LoadAsync" }
            });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap is ignored while either view model is busy or while IsencaoFiscal is null.
            if (_viewModel.SeguroViewModel.IsencaoFiscal == null
                || _viewModel.VeiculoViewModel.IsBusy
                || _viewModel.SeguroViewModel.IsBusy)
            {
                return;
            }

            try
            {
                // Both flags are set so that a second tap during this handler returns at the guard
                // above.
                _viewModel.SeguroViewModel.IsBusy = true;
                _viewModel.VeiculoViewModel.IsBusy = true;

                // ToList forces the deferred Select to run. Without it, no option would be
                // cleared.
                _viewModel.SeguroViewModel.OpcoesIsencaoFiscal.Select((c) =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                // A null item casts to null. An item of another type throws, and the catch below
                // logs it.
                ChaveValorViewModel itemTapped = (ChaveValorViewModel)e.Item;

                if (itemTapped != null)
                {
                    itemTapped.IsSelected = true;
                }

                DependencyService.Get<IAnalyticsService>().TrackInfo(
                    "Selecionou a Isenção Fiscal",
                    new Dictionary<string, string>
                    {
                        { "Tela", "IsencaoFiscalView" },
                        { "Evento", "ItemsListView_ItemTapped" },
                        { "OpcaoEscolhida", $"{itemTapped?.Key}-{itemTapped?.Value}-{itemTapped?.Descricao}" }
                    });
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Isenção Fiscal");
            }
            finally
            {
                _viewModel.SeguroViewModel.IsBusy = false;
                _viewModel.VeiculoViewModel.IsBusy = false;

                // Runs after the flags are cleared, whether or not the selection succeeded, so the
                // form advances in both cases.
                await _viewModel.NextStep();
            }
        }
    }
}
