/*
 * Checkout question asking whether the billing address equals the insured's address. LoadAsync
 * fills the option list on the shared CheckoutPageViewModel and sends analytics, a tap marks one
 * option and advances with NextStep, and ChangeStep then reports whether CepCobrancaView should be
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OEnderecoDeCobrancaEhIgualView : ContentView, ILoadDataAsync, IChangeStep
    {
        private readonly CheckoutPageViewModel _viewModel;

        public OEnderecoDeCobrancaEhIgualView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            // The field and BindingContext hold one instance, so bindings and code-behind read and
            // change the same options and selection.
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.GetOpcoesEnderecoDeCobrancaEhIgualSegurado();
            // This task is not awaited, so loading does not wait for the tag; any exception from
            // Guid.Parse surfaces only inside the task.
            Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Entrou em Dados Endereço", _viewModel.Cotacao.PerfilId, Guid.Parse(_viewModel.Cotacao.Chave)));
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do endereço de cobrança é igual o do segurado", new Dictionary<string, string> { { "Tela", "OEnderecoDeCobrancaEhIgualView" }, { "Evento", "LoadAsync" } });
            Task.Run(() => _viewModel.SendMetricaConversao("Carregou as Opções do endereço de cobrança é igual o do segurado"));
        }

        public IDictionary<Type, bool> ChangeStep()
        {
            var retorno = new Dictionary<Type, bool>();

            // Only the key "nao" shows the billing CEP step; a null selection or any other key
            // takes the else branch, copies the insured CEP and hides it.
            if (_viewModel.OEnderecoDeCobrancaEhIgualSegurado?.Key == "nao")
            {
                retorno.Add(typeof(CepCobrancaView), true);
            }
            else
            {
                _viewModel.PreencherCepIgualSegurado();
                retorno.Add(typeof(CepCobrancaView), false);
            }

            return retorno;
        }

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // ToList forces the lazy Select to run; without it no option would be deselected.
            _viewModel.OpcoesEnderecoDeCobrancaEhIgualSegurado.Select(c => { c.IsSelected = false; return c; }).ToList();
            var item = (ChaveValorViewModel)e.Item;
            if (item != null)
            {
                item.IsSelected = true;
                Task.Run(() => _viewModel.SendMetricaConversao("Carregou as Opções do endereço de cobrança é igual o do segurado " + item.Value));
            }

            // With a null item, the option string becomes "--".
            DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o Endereço é igual", new Dictionary<string, string> { { "Tela", "OEnderecoDeCobrancaEhIgualView" }, { "Evento", "ItemsListView_ItemTapped" }, { "OpcaoEscolhida", item?.Key + "-" + item?.Value + "-" + item?.Descricao } });
            await _viewModel.NextStep();
        }
    }
}
