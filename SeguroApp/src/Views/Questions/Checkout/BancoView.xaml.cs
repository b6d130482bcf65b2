/*
 * Shows the direct-debit bank choices in checkout, bound to the shared checkout view model.
 * LoadAsync fills the bank list and logs analytics; a tap marks one bank as the only selected one
 * and moves the view model to its next step.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SeguroApp.ViewModels.Formularios;
using SeguroApp.Infrastructure.Interfaces;
using System.Threading.Tasks;
using SeguroApp.ViewModels;
using System.Linq;
using SeguroApp.Services.Interfaces;
using System.Collections.Generic;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BancoView : ContentView, ILoadDataAsync
    {
        private readonly CheckoutPageViewModel _viewModel;

        public BancoView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.GetBancosDebitoEmConta();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções de Banco", new Dictionary<string, string> { { "Tela", nameof(BancoView) }, { "Evento", nameof(LoadAsync) } });

            // Started with Task.Run and not awaited, so LoadAsync returns without waiting for the
            // metric.
            Task.Run(() => _viewModel.SendMetricaConversao("Carregou as Opções de Banco"));
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // ToList forces the lazy Select to run, clearing IsSelected on every bank before the
            // tapped one is marked.
            _viewModel.BancosDebitoEmConta.Select(c => { c.IsSelected = false; return c; }).ToList();

            var item = (ChaveValorViewModel)e.Item;
            if (item != null)
            {
                item.IsSelected = true;

                Task.Run(() => _viewModel.SendMetricaConversao("Selecionou o Banco"));
            }

            // Runs even when the tapped item was null.
            await _viewModel.NextStep();
        }
    }
}
