/*
 * Checkout step that shows card expiry year options from a shared CheckoutPageViewModel. LoadAsync
 * fills the options and logs analytics. A tap selects only the tapped option and then advances the
 * checkout.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnoValidadeCartaoView : ContentView, ILoadDataAsync
    {
        private readonly CheckoutPageViewModel _viewModel;
        public AnoValidadeCartaoView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            // The same view model instance drives the XAML bindings and the calls below.
            BindingContext = _viewModel = viewModel;
        }
        public async Task LoadAsync()
        {
            await _viewModel.GetOpcoesAnoValidadeCartao();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções de Ano Validade do Cartão", new System.Collections.Generic.Dictionary<string, string> { { "Tela", nameof(AnoValidadeCartaoView) }, { "Evento", nameof(LoadAsync) } });

            // The metric is sent on the thread pool and not awaited, so LoadAsync returns without
            // waiting for it.
            _ = Task.Run(() => _viewModel.SendMetricaConversao("Carregou as Opções de Ano Validade do Cartão"));
        }

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // ToList forces the lazy Select to run, so every option's IsSelected is cleared.
            _viewModel.OpcoesAnoValidadeCArtao.Select(c => { c.IsSelected = false; return c; }).ToList();

            ChaveValorViewModel item = (ChaveValorViewModel)e.Item;
            if (item != null)
            {
                item.IsSelected = true;
                _ = Task.Run(() => _viewModel.SendMetricaConversao("Selecionou Ano"));
            }

            // The step advances even when the tapped item is null.
            await _viewModel.NextStep();
        }
    }
}
