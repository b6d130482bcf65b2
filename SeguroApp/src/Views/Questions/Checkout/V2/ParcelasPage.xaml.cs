/*
 * Shows the checkout installment options from a shared view model, sends analytics when the page
 * appears and when an option is picked, and moves on to the address page once one is chosen. The
 * same view model travels forward, so choices made here carry over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout.V2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParcelasPage : ContentPage
    {
        private CheckoutPageViewModel _viewModel;

        public ParcelasPage(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();

            // The same instance is both the binding context and the object handed to EnderecoPage.
            BindingContext = _viewModel = viewModel;
        }

        protected override async void OnAppearing()
        {
            // Options load first, so the enabled state set at the end reflects the loaded data.
            await _viewModel.GetParcelas();

            var dic = new Dictionary<string, string>
            {
                {"Tela", "NumeroParcelasView"},
                {"Evento", "LoadAsync"}
            };

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções de Parcelas", dic);

            // Not awaited, so the page does not wait for the metric to send.
            Task.Run(() => _viewModel.SendMetricaConversao("Entrou na Tela Opções de Parcelas"));

            base.OnAppearing();

            _viewModel.IsEnabled = _viewModel.IsParcelaSelecionado;
        }

        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ToList forces the lazy Select to run, clearing every option before the new one is
            // marked.
            _viewModel.OpcoesParcelas.Select(c =>
            {
                c.IsSelected = false;
                return c;
            }).ToList();

            // Null when the selection is cleared, leaving no option marked.
            var item = e.CurrentSelection.FirstOrDefault() as ChaveValorViewModel;

            if (item != null)
            {
                item.IsSelected = true;
                
                Task.Run(() => _viewModel.SendMetricaConversao($"Selecionou Opção de Parcela: {item.Value}"));
            }

            _viewModel.IsEnabled = _viewModel.IsParcelaSelecionado;

            DependencyService.Get<SeguroApp.Infrastructure.Interfaces.IEventTracker>().SendEvent("preencheu_parcelas_checkout");
        }

        private async void Button_Proximo_Clicked(object sender, EventArgs e)
        {
            // Without a selection the tap does nothing.
            if (_viewModel.IsParcelaSelecionado)
            {
                await Navigation.PushAsync(new EnderecoPage(_viewModel));
            }
        }
    }
}
