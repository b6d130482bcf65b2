/*
 * Shows card-expiry month options from the shared checkout view model, loading them and logging
 * analytics and a conversion metric in LoadAsync, then on a tap marks only the tapped option
 * selected and advances checkout.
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
    public partial class MesValidadeCartaoView : ContentView, ILoadDataAsync
    {
        private readonly CheckoutPageViewModel _viewModel;

        public MesValidadeCartaoView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();

            // One instance serves both as the binding source and as the view model the handlers
            // call.
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.GetOpcoesMesValidadeCartao();
            DependencyService
                .Get<IAnalyticsService>()
                .TrackInfo("Carregou as Opções de Mes Validade Cartao",
                    new System.Collections.Generic.Dictionary<string, string>
                    {
                        {"Tela", nameof(MesValidadeCartaoView)},
                        {"Evento", nameof(LoadAsync)}
                    });

            // Not awaited, so LoadAsync returns without waiting for the metric to be sent.
            Task.Run(() => _viewModel.SendMetricaConversao("Carregou as Opções de Mês Validade Cartao"));
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // ToList forces the lazy Select to run, clearing every option's IsSelected.
            _viewModel
                .OpcoesMesValidadeCArtao
                .Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                })
                .ToList();

            // A tapped item that is not a ChaveValorViewModel selects nothing and sends no metric,
            // but NextStep still runs.
            if (e.Item is ChaveValorViewModel chaveValor)
            {
                chaveValor.IsSelected = true;
                Task.Run(() => _viewModel.SendMetricaConversao("Seleionou o Mês Validade Cartao"));
            }
            await _viewModel.NextStep();
        }
    }
}
