using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Proposta
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MotivoRecusaView : ContentView, ILoadDataAsync
    {
        private readonly AssinarPropostaViewModel _viewModel;

        public MotivoRecusaView(AssinarPropostaViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.GetOpcoesMotivoRecusa();

            var analytics = DependencyService.Get<IAnalyticsService>();

            analytics.TrackInfo("Carregou as Opções do Motivo recusa", new System.Collections.Generic.Dictionary<string, string>
            {
                {"Tela", "MotivoRecusaView" },
                {"Evento", "LoadAsync" }
            });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap that arrives before any reason is bound, or while a previous tap is still
            // running, is ignored.
            if (_viewModel.MotivoRecusa is null || _viewModel.IsBusy) return;

            try
            {
                _viewModel.IsBusy = true;

                // ToList forces the lazy Select to run, which clears the flag on every option so
                // only one stays selected.
                _viewModel.OpcoesMotivosRecusa.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                // This hard cast throws on an item of another type, and the catch below only logs
                // that error.
                ChaveValorViewModel item = (ChaveValorViewModel)e.Item;

                if (item != null) item.IsSelected = true;

                var analytics = DependencyService.Get<IAnalyticsService>();

                analytics.TrackInfo("Selecionou a Motivo da Recusa", new System.Collections.Generic.Dictionary<string, string>
                {
                    {"Tela", "MotivoRecusaView" },
                    {"Evento", "ItemsListView_ItemTapped" },
                    {"OpcaoEscolhida", $"{ item?.Key }-{ item?.Value }-{ item?.Descricao }" }
                });
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the flow still moves on.
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Motivo da Recusa");
            }
            finally
            {
                // IsBusy is cleared before the step advances, and NextStep runs even after an
                // error or a null item.
                _viewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
