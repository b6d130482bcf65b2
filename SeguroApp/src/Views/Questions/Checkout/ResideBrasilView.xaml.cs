/*
 * Hosts the reside-Brasil checkout question on the CheckoutPageViewModel that it shares as binding
 * context. LoadAsync fetches the options, then logs an analytics event and starts a conversion
 * metric in the background. A tap clears every option's selection, marks the tapped one, logs and
 * sends the metric, then advances the checkout.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Infrastructure.Templates;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResideBrasilView : ContentView, ILoadDataAsync
    {
        private readonly CheckoutPageViewModel _viewModel;

        public ResideBrasilView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();

            // The XAML bindings read from the same view model instance that LoadAsync later fills.
            this.BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.GetOpcoesResideBrasil();

            var analytics = DependencyService.Get<IAnalyticsService>();
            analytics.TrackInfo("Carregou as Opções Reside Brasil", new Dictionary<string, string>
            {
                {"Tela", "ResideBrasilView"},
                {"Evento", "LoadAsync" }
            });

            // The metric is discarded, not awaited, so LoadAsync returns without waiting for it.
            _ = Task.Run(() => _viewModel.SendMetricaConversao("Carregou as Opções Reside Brasil"));
        }
        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // ToList forces the lazy Select to run, so every option is cleared and at most one
            // stays selected.
            _viewModel.OpcoesResideBrasil
                .Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

            // A null item passes the cast and skips selection.
            var item = (ChaveValorViewModel)e.Item;

            if (item != null)
            {
                item.IsSelected = true;
            }

            // With a null item, the chosen-option value becomes "--".
            var analytics = DependencyService.Get<IAnalyticsService>();
            analytics.TrackInfo("Selecionou Reside Brasil é igual", new Dictionary<string, string>
            {
                {"Tela", "ResideBrasilView"},
                {"Evento", "ItemsListView_ItemTapped" },
                {"OpcaoEscolhida", $"{item?.Key}-{item?.Value}-{item?.Descricao}"}
            });

            _ = Task.Run(() => _viewModel.SendMetricaConversao("Selecionou Reside Brasil é igual"));
            // The flow advances even when no item was marked.
            await _viewModel.NextStep();
        }
    }
}
