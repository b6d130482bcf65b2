/*
 * Forms the checkout step where the user picks how to confirm vehicle data, bound to the shared
 * CheckoutPageViewModel. LoadAsync loads the confirmation options into the view model and logs
 * analytics. Tapping an option marks only that option selected. It then starts camera capture,
 * opens gallery selection or moves to the next step, depending on the view model's
 * ConfirmacaoDocumentoVeiculo key. ChangeStep maps four later step view types to booleans, and the
 * result depends on the chosen key.
 */
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using SeguroApp.Infrastructure.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EscolherConfirmacaoVeiculoView : ContentView, ILoadDataAsync, IChangeStep
    {
        private readonly CheckoutPageViewModel _viewModel;

        public EscolherConfirmacaoVeiculoView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public IDictionary<Type, bool> ChangeStep()
        {
            var stepConfirmacao = new Dictionary<Type, bool>();

            // Exact, case-sensitive key match. For "TirarFoto" or "EscolherGaleria", only
            // DocumentoVeiculoView is flagged true. Any other key takes the else branch.
            if (_viewModel.ConfirmacaoDocumentoVeiculo.Key == "TirarFoto" || _viewModel.ConfirmacaoDocumentoVeiculo.Key == "EscolherGaleria")
            {
                stepConfirmacao.Add(typeof(RenavamView), false);
                stepConfirmacao.Add(typeof(ChassiView), false);
                stepConfirmacao.Add(typeof(PlacaView), false);
                stepConfirmacao.Add(typeof(DocumentoVeiculoView), true);
            }
            else
            {
                stepConfirmacao.Add(typeof(RenavamView), true);
                stepConfirmacao.Add(typeof(ChassiView), true);
                // In the else branch, Renavam and Chassi are always true. The Placa flag is false
                // when the profile already has a plate, and true otherwise.
                if (_viewModel.PossuiPlacaNoPerfil())
                {
                    stepConfirmacao.Add(typeof(PlacaView), false);
                }
                else
                {
                    stepConfirmacao.Add(typeof(PlacaView), true);
                }
                stepConfirmacao.Add(typeof(DocumentoVeiculoView), false);
            }

            return stepConfirmacao;
        }

        public async Task LoadAsync()
        {

            await _viewModel.GetOpcoesConfirmacaoDocumentoVeiculo();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções de Confirmacao Documento", new Dictionary<string, string> { { "Tela", "EscolherConfirmacaoVeiculoView" }, { "Evento", "LoadAsync" } });
            // Guid.Parse throws on a malformed Chave. Because it runs inside the discarded task,
            // the exception does not reach LoadAsync.
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Entrou em Dados do Veículo", _viewModel.Cotacao.PerfilId, Guid.Parse(_viewModel.Cotacao.Chave)));
            _ = Task.Run(() => _viewModel.SendMetricaConversao("Carregou as Opções de Confirmacao Documento Veículo"));
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // ToList forces the lazy Select to run, so every option is cleared. The resulting list
            // itself is thrown away.
            _viewModel.OpcoesConfirmacaoDocumentoVeiculo.Select(c => { c.IsSelected = false; return c; }).ToList();

            var modelo = (ChaveValorViewModel)e.Item;
            // The direct cast throws if the item is another type. A null item skips selection, and
            // the log then shows just the separators.
            if (modelo != null)
            {
                modelo.IsSelected = true;
            }

            DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou a ConfirmacaoDocumentoVeiculo", new Dictionary<string, string> { { "Tela", "EscolherConfirmacaoVeiculoView" }, { "Evento", "ItemsListView_ItemTapped" }, { "OpcaoEscolhida", modelo?.Key + "-" + modelo?.Value + "-" + modelo?.Descricao } });
            _ = Task.Run(() => _viewModel.SendMetricaConversao("Selecionou a ConfirmacaoDocumentoVeiculo"));

            // Branches on the view model's ConfirmacaoDocumentoVeiculo rather than the tapped
            // item, so the outcome depends on that property matching the new selection.
            if (_viewModel.ConfirmacaoDocumentoVeiculo.Key == "TirarFoto")
            {
                await _viewModel.TirarFoto();
            }
            else if (_viewModel.ConfirmacaoDocumentoVeiculo.Key == "EscolherGaleria")
            {
                await _viewModel.EscolherFoto();
            }
            else
            {
                await _viewModel.NextStep();
            }
        }
    }
}
