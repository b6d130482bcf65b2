/*
 * Drives the checkout step where the user picks a payment method, with the view model shared as
 * the binding context. LoadAsync fetches the payment options and sends tracking events. A tap
 * marks one option as selected and advances to the next step. ChangeStep then reads the chosen key
 * to decide which later step views are turned on or off.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SeguroApp.Services.Interfaces;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormaPagamentoView : ContentView, ILoadDataAsync, IChangeStep
    {
        private readonly CheckoutPageViewModel _viewModel;

        public FormaPagamentoView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
        }

        /// <summary>
        /// Returns, for each later step view type, whether it is enabled for the selected payment
        /// key. Any key other than "1" to "4" yields an empty dictionary.
        /// </summary>
        public IDictionary<Type, bool> ChangeStep()
        {
            string CARTAO_CREDITO = "1";
            string BOLETO = "2";
            string DEBITO_AUTOMATICO = "3";
            string CARTAO_PORTO = "4";

            Dictionary<Type, bool> stepDictionay = new Dictionary<Type, bool>();

            // The branches test distinct keys, so only one can run and the nine Add calls never
            // collide. For example, key "2" turns on DiaDebitoView and turns off the other eight.
            if (_viewModel.FormaPagamento.Key == DEBITO_AUTOMATICO)
            {
                stepDictionay.Add(typeof(BancoView), true);
                stepDictionay.Add(typeof(AgenciaView), true);
                stepDictionay.Add(typeof(ContaCorrenteView), true);
                stepDictionay.Add(typeof(DiaDebitoView), true);
                stepDictionay.Add(typeof(NomeView), false);
                stepDictionay.Add(typeof(BandeiraView), false);
                stepDictionay.Add(typeof(NumeroCartaoView), false);
                stepDictionay.Add(typeof(MesValidadeCartaoView), false);
                stepDictionay.Add(typeof(AnoValidadeCartaoView), false);
            }

            if (_viewModel.FormaPagamento.Key == CARTAO_CREDITO || _viewModel.FormaPagamento.Key == CARTAO_PORTO)
            {
                stepDictionay.Add(typeof(BancoView), false);
                stepDictionay.Add(typeof(AgenciaView), false);
                stepDictionay.Add(typeof(ContaCorrenteView), false);
                stepDictionay.Add(typeof(DiaDebitoView), false);
                stepDictionay.Add(typeof(NomeView), true);
                stepDictionay.Add(typeof(BandeiraView), true);
                stepDictionay.Add(typeof(NumeroCartaoView), true);
                stepDictionay.Add(typeof(MesValidadeCartaoView), true);
                stepDictionay.Add(typeof(AnoValidadeCartaoView), true);
            }

            if (_viewModel.FormaPagamento.Key == BOLETO)
            {
                stepDictionay.Add(typeof(BancoView), false);
                stepDictionay.Add(typeof(AgenciaView), false);
                stepDictionay.Add(typeof(ContaCorrenteView), false);
                stepDictionay.Add(typeof(DiaDebitoView), true);
                stepDictionay.Add(typeof(NomeView), false);
                stepDictionay.Add(typeof(BandeiraView), false);
                stepDictionay.Add(typeof(NumeroCartaoView), false);
                stepDictionay.Add(typeof(MesValidadeCartaoView), false);
                stepDictionay.Add(typeof(AnoValidadeCartaoView), false);
            }

            return stepDictionay;
        }


        public async Task LoadAsync()
        {
            // The options are awaited first, so the list is filled before LoadAsync returns.
            await _viewModel.GetOpcoesFormaPagamento();

            // These Task.Run calls are not awaited, so LoadAsync does not wait for the metric or
            // the analytics tag to finish.
            Task.Run(() => _viewModel.SendMetricaConversao($"Entrou na Tela Formas de Pagamento"));

            Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Entrou em Dados Pagamento", _viewModel.Cotacao.PerfilId, Guid.Parse(_viewModel.Cotacao.Chave)));
        }

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // ToList forces the lazy Select to run, clearing IsSelected on every option before the
            // tapped one is set.
            _viewModel.OpcoesFormaPagamento.Select(s =>
            {
                s.IsSelected = false;
                return s;
            }).ToList();

            var item = (ChaveValorViewModel)e.Item;
            if(item != null)
                item.IsSelected = true;

            Task.Run(() => _viewModel.SendMetricaConversao($"Selecionou Forma de Pagamento {item?.Value}"));

            // Runs after the selection is set, so the next step sees the chosen FormaPagamento.
            await _viewModel.NextStep();
        }
    }
}
