/*
 * Lets the user choose a bank for account debit, then opens the payment page with the same view
 * model. On appearing it loads the bank list, enables the next step only if a bank is already
 * selected, and sends tracking events on background tasks that are not awaited. A selection change
 * clears every bank's flag, marks the new choice and updates the enabled state again.
 */
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout.V2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BancoDebitoEmContaPage : ContentPage
    {
        private CheckoutPageViewModel _viewModel;

        public BancoDebitoEmContaPage(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            // One view model instance is stored and bound, so the next page receives the selection
            // made here.
            BindingContext = _viewModel = viewModel;
        }

        protected override async void OnAppearing()
        {
            await _viewModel.GetBancosDebitoEmConta();

            // This runs after the await so the enabled state matches the freshly loaded list.
            _viewModel.IsEnabled = _viewModel.IsBancoSelecionado;

            Task.Run(() => _viewModel.SendMetricaConversao($"Entrou na Tela para Selecionar o Banco"));

            Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag($"Entrou em Dados Pagamento", _viewModel.Cotacao.PerfilId, Guid.Parse(_viewModel.Cotacao.Chave)));

            base.OnAppearing();
        }

        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ToList forces the deferred Select to run; without it no flag would be cleared.
            _viewModel.BancosDebitoEmConta.Select(c =>
            {
                c.IsSelected = false;
                return c;
            }).ToList();

            // CurrentSelection is empty when the selection is cleared, which gives null here.
            ChaveValorViewModel itemSelecionado = (ChaveValorViewModel)e.CurrentSelection.FirstOrDefault();

            if (itemSelecionado != null)
                itemSelecionado.IsSelected = true;

            Task.Run(() => _viewModel.SendMetricaConversao($"Selecionou o Banco {itemSelecionado?.Value}"));

            _viewModel.IsEnabled = _viewModel.IsBancoSelecionado;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PagamentoDebitoEmContaPage(_viewModel));
        }
    }
}
