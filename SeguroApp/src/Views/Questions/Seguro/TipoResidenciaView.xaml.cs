/*
 * Presents residence-type options as one question of a multi-step form, sharing the page's
 * FormularioAutoPageViewModel as binding context. LoadAsync fills the options through
 * SeguroViewModel and logs an analytics event. A tap clears every option's selection, marks the
 * tapped one, logs the choice and then advances the form. SeguroViewModel.IsBusy blocks
 * overlapping taps while one is handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TipoResidenciaView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public TipoResidenciaView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.SeguroViewModel.GetOpcoesTipoResidencia();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo TipoResidencia",
                new Dictionary<string, string>
                {
                    {"Tela", "TipoResidenciaView"},
                    {"Evento", "LoadAsync"}
                });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap is ignored while TipoResidencia is null or another tap is still being handled.
            if (_viewModel.SeguroViewModel.TipoResidencia == null || _viewModel.SeguroViewModel.IsBusy)
                return;

            try
            {
                _viewModel.SeguroViewModel.IsBusy = true;

                // ToList forces the deferred Select to run; without it no option would be cleared.
                _viewModel.SeguroViewModel.OpcoesTipoResidencia.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                // An item of any other type throws here, and the catch below handles it.
                var chaveValor = (ChaveValorViewModel) e.Item;

                if (chaveValor != null) 
                    chaveValor.IsSelected = true;

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o TipoResidencia",
                    new Dictionary<string, string>
                    {
                        {"Tela", "TipoResidenciaView"},
                        {"Evento", "ItemsListView_ItemTapped"},
                        {"OpcaoEscolhida", chaveValor?.Key + "-" + chaveValor?.Value + "-" + chaveValor?.Descricao}
                    });
            }
            catch (Exception exception)
            {
                DependencyService.Get<IErrorService>().TrackError(exception, "Erro Selecionando TipoResidencia");
            }
            finally
            {
                // Runs even after an error, so IsBusy is reset and the form moves on whether or
                // not the selection succeeded.
                _viewModel.SeguroViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
