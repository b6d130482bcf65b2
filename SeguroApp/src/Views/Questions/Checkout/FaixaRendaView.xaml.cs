/*
 * Checkout step where the user picks an income range, using a shared CheckoutPageViewModel:
 * LoadAsync fills its options and logs analytics, and a tap clears all selections, marks the
 * tapped option, logs it, then advances the view model to its next step.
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

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FaixaRendaView : ContentView, ILoadDataAsync
    {
        private readonly CheckoutPageViewModel _viewModel;
        public FaixaRendaView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            // The same instance backs both the bindings and the handlers, so taps change the
            // options the list displays.
            this.BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.GetOpcoesFaixaRenda();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Faixa de renda",new Dictionary<string, string> { { "Tela", nameof(FaixaRendaView) }, { "Evento", nameof(LoadAsync) } });
            // Not awaited, so loading finishes without waiting for the metric.
            Task.Run(() => _viewModel.SendMetricaConversao($"Carregou as Opções do Faixa de renda"));
        }
        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // ToList forces the lazy Select to run; without it no option would be cleared.
            _viewModel.OpcoesFaixaRenda.Select(c => { c.IsSelected = false; return c; }).ToList();

            // A non-ChaveValorViewModel tap leaves nothing selected and sends no metric, and
            // analytics records "--", yet the step still advances.
            var item = e.Item as ChaveValorViewModel;
            if (item != null)
            {
                item.IsSelected = true;
                Task.Run(() => _viewModel.SendMetricaConversao("Selecionou a Faixa de renda"));
            }

            DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou a Faixa de renda", new Dictionary<string, string> { { "Tela", nameof(FaixaRendaView)},{"Evento",nameof(ItemsListView_ItemTapped) } ,{"OpcaoEscolhida",item?.Key + "-"+ item?.Value + "-" + item?.Descricao } });

            await _viewModel.NextStep();
        }
    }
}
