/*
 * Checkout step that lists debit-day options from the shared checkout view model and advances once
 * one is tapped. LoadAsync must run first: it awaits the view model fetch, then logs an analytics
 * event and a conversion metric. A tap clears IsSelected on every option, marks the tapped one,
 * and calls NextStep.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiaDebitoView : ContentView, SeguroApp.Infrastructure.Interfaces.ILoadDataAsync
    {
        private readonly CheckoutPageViewModel _viewModel;

        public DiaDebitoView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.GetDiasDebitoEmConta();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções de Dias Debito Em Conta", new Dictionary<string, string>
            {
                { "Tela" , "DiaDebitoView"},
                { "Evento" , "LoadAsync"},
            });

            // The metric runs on a pool thread and is discarded, so LoadAsync returns without
            // waiting for it or seeing its errors.
            _ = Task.Run(() => _viewModel.SendMetricaConversao("Carregou as Opções de Dias Debito Em Conta"));
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // zera todos itens apenas o selecionado 
            _viewModel.OpcoesDiasPagamento.Select(c => { c.IsSelected = false; return c; }).ToList();
            var selection = (ChaveValorViewModel)e.Item;
            // A null item skips selecting and the metric, but NextStep below still runs.
            if (selection != null)
            {
                selection.IsSelected = true;

                _ = Task.Run(() => _viewModel.SendMetricaConversao("Selecionou Dia Debito Em Conta"));
            }

            await _viewModel.NextStep();
        }
    }
}
