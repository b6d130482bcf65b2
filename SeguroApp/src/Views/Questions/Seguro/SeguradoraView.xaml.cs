/*
 * Loads the insurer options through the shared form view model. On a tap, it marks that option as
 * the only selected one and then moves the form to its next step. The view model is also the
 * binding context, so the list and this code share SeguroViewModel state. Its IsBusy flag blocks a
 * second tap while one is being handled.
 */
using System;
using System.Linq;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using SeguroApp.Infrastructure.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SeguradoraView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public SeguradoraView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = this._viewModel = viewModel;
        }

        public async System.Threading.Tasks.Task LoadAsync()
        {
            await _viewModel.SeguroViewModel.GetOpcoesSeguradora();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Seguradora", new System.Collections.Generic.Dictionary<string, string> { { "Tela", "SeguradoraView" }, { "Evento", "LoadAsync" } });
        }

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while busy or when Seguradora is unset, and in that case NextStep
            // is not reached either.
            if (_viewModel.SeguroViewModel.Seguradora == null || _viewModel.SeguroViewModel.IsBusy)
                return;

            try
            {
                _viewModel.SeguroViewModel.IsBusy = true;

                // ToList forces the lazy Select to run, which clears IsSelected on every option so
                // that at most one ends up selected.
                _viewModel.SeguroViewModel.OpcoesSeguradora.Select(c => { c.IsSelected = false; return c; }).ToList();
                // An item that is not a ChaveValorViewModel throws here, and the exception is
                // logged by the catch below.
                var ChaveValor = (ChaveValorViewModel)e.Item;
                if (ChaveValor != null)
                    ChaveValor.IsSelected = true;

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o Seguradora",
                    new System.Collections.Generic.Dictionary<string, string>{
                        { "Tela", "SeguradoraView"},
                        { "Evento", "ItemsListView_ItemTapped"},
                        { "OpcaoEscolhida", $"{ChaveValor?.Key}-{ChaveValor?.Value}-{ChaveValor?.Descricao}" }
                    });
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Seguradora");
            }
            finally
            {
                _viewModel.SeguroViewModel.IsBusy = false;
                // This runs even after a caught error, and only after IsBusy has been cleared.
                await _viewModel.NextStep();
            }
        }
    }
}
