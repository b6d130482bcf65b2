/*
 * Xamarin.Forms page where the user picks a payment day, working on one CheckoutPageViewModel that
 * is also handed to ParcelasPage. Appearing loads the day options and sends metrics in the
 * background. Each selection marks at most one option and recomputes IsEnabled, which gates moving
 * forward.
 */
namespace SeguroApp.Views.Questions.Checkout.V2
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using SeguroApp.Services.Interfaces;
    using SeguroApp.ViewModels.Formularios;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagamentoBoletoPage : ContentPage
    {
        private CheckoutPageViewModel _viewModel;

        public PagamentoBoletoPage(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        protected override async void OnAppearing()
        {
        
            // Runs before the await, so a day chosen on an earlier visit enables the button
            // straight away.
            _viewModel.IsEnabled = _viewModel.IsDiaSelecionado;

        
            await _viewModel.GetDiasDebitoEmConta();
            _ = Task.Run(() => _viewModel.SendMetricaConversao("Entrou na Tela Formas de Pagamento"));
            // Guid.Parse throws if Chave is not a GUID; inside Task.Run that exception stays in
            // the discarded task.
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Entrou em Dados Pagamento", _viewModel.Cotacao.PerfilId, Guid.Parse(_viewModel.Cotacao.Chave)));
            base.OnAppearing();
        }

        private async void Button_Proximo_Clicked(
            object sender,
            EventArgs e)
        {
            if (_viewModel.IsEnabled) 
            {
                _ = Task.Run(() => _viewModel.SendMetricaConversao("Digitou os dados do Cartão"));
                await Navigation.PushAsync(new ParcelasPage(_viewModel));
            }
        }

        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ToList forces the lazy Select to run; without it no option would be cleared.
            _viewModel.OpcoesDiasPagamento.Select(c => { c.IsSelected = false; return c; }).ToList();

            // FirstOrDefault yields null when the selection is emptied, so nothing is marked.
            var itemSelecionado = (ChaveValorViewModel)e.CurrentSelection.FirstOrDefault();
            if (itemSelecionado != null)
            {
                itemSelecionado.IsSelected = true;
                _ = Task.Run(() => _viewModel.SendMetricaConversao("Selecionou Opção de Parcela: " + itemSelecionado.Value));
            }

            _viewModel.IsEnabled = _viewModel.IsDiaSelecionado;
        }
    }
}
