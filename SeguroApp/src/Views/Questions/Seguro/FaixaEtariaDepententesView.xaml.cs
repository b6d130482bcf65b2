/*
 * Shows the dependents' age-range options from the shared form view model and records one choice.
 * LoadAsync fetches the options and logs an analytics event. A tap clears every option's
 * selection, marks the tapped item, logs it and advances the form, unless the early guards return
 * first. The seguro view model's IsBusy flag blocks overlapping taps while a selection is handled.
 */
using Microsoft.AppCenter.Crashes;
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
    public partial class FaixaEtariaDepententesView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public FaixaEtariaDepententesView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            // The same instance serves as the binding source and as the state the tap handler
            // reads and changes.
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.SeguroViewModel.GetOpcoesFaixaEtariaDependentes();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Faixa Etaria", new Dictionary<string, string> { { "Tela", "FaixaEtariaDepententesView" }, { "Evento", "LoadAsync" } });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            if (_viewModel.SeguroViewModel.FaixaEtariaDependentes == null)
                return;

            if (_viewModel.SeguroViewModel.IsBusy)
                return;

            try
            {

                _viewModel.SeguroViewModel.IsBusy = true;

                // LINQ runs lazily, so ToList is what forces the lambda to run and clear each
                // option's IsSelected flag.
                _viewModel.SeguroViewModel.OpcoesFaixaEtariaDependentes.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                // A tapped item of another type throws here, and the catch below logs it.
                ChaveValorViewModel chaveValorViewModel = (ChaveValorViewModel)e.Item;
                if (chaveValorViewModel != null)
                {
                    chaveValorViewModel.IsSelected = true;
                }

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou a Faixa Etaria", new Dictionary<string, string> { { "Tela", "FaixaEtariaDepententesView" }, { "Evento", "ItemsListView_ItemTapped" }, { "OpcaoEscolhida", chaveValorViewModel?.Key + "-" + chaveValorViewModel?.Value + "-" + chaveValorViewModel?.Descricao } });
               }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Faixa Etaria");
            }
            finally
            {
                // Busy is cleared first, and NextStep runs after a logged error as well as after
                // success.
                _viewModel.SeguroViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }

        }

    }
}
