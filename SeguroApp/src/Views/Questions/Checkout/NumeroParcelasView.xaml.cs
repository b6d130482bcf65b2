/*
 * Runs the checkout step where an installment option is chosen from the shared
 * CheckoutPageViewModel. LoadAsync waits for GetParcelas to fill the options before logging
 * analytics and a metric. A tap clears every option's selection, marks the tapped one, records a
 * metric, then calls NextStep.
 */
using System.Linq;
using System.Threading.Tasks;
using Lottie.Forms;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumeroParcelasView : ContentView, ILoadDataAsync
    {
        private readonly CheckoutPageViewModel _viewModel;

        public NumeroParcelasView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.GetParcelas();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções de Parcelas", new System.Collections.Generic.Dictionary<string, string>
            {
                { "Tela", "NumeroParcelasView" },
                { "Evento", "LoadAsync" }
            });
            Task.Run(() => _viewModel.SendMetricaConversao("Entrou na Tela Opções de Parcelas"));
        }

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Select has side effects only when enumerated; ToList forces it so every option's
            // IsSelected is cleared before one is marked.
            _viewModel.OpcoesParcelas.Select(c => { c.IsSelected = false; return c; }).ToList();

            // Only ChaveValorViewModel items get marked, yet NextStep below runs for any tapped
            // item.
            if (e.Item is ChaveValorViewModel item)
            {
                item.IsSelected = true;
                Task.Run(() => _viewModel.SendMetricaConversao($"Selecionou Opção de Parcela: {item.Value}"));
            }
            await _viewModel.NextStep();
        }
    }
}
