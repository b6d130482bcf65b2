/*
 * Checkout step for choosing an occupation from the view model's OpcoesProfissao list through a
 * search bar. LoadAsync fills the options through GetOpcoesProfissao, which the filter needs
 * before it can find anything; Initialize and OnFinished focus and unfocus the search bar. Typing
 * filters the options into ItemsListView. Tapping an option marks it as the only selected option
 * and advances with NextStep. Each step logs an analytics event and sends a conversion metric in
 * the background without awaiting it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    
    public partial class ProfissaoView : ContentView, ILoadDataAsync, IInitializeView, IFinishedView
    {
        private readonly CheckoutPageViewModel _viewModel;

        public ProfissaoView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;

        }

        public Task Initialize()
        {
            searchProfissao.Focus();

           

            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Entrou no Campo Profissão", new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "ProfissaoView" }, { "Evento", "Initialize" } });

            _ = Task.Run(() =>
            {
                return _viewModel.SendMetricaConversao("Entrou no Campo Profissão");
            });
            return Task.CompletedTask;
        }
        public async Task LoadAsync()
        {
            // This is awaited so the analytics event and metric below go out only after the
            // options have been loaded.
            await _viewModel.GetOpcoesProfissao();

            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Profissao", new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "ProfissaoView" }, { "Evento", "LoadAsync" } });

            _ = Task.Run(() =>
            {
                return _viewModel.SendMetricaConversao("Carregou as Opções do Campo Profissao");
            });
        }

        public Task OnFinished()
        {
            searchProfissao.Unfocus();

            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Saiu do Campo Profissão", new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "ProfissaoView" }, { "Evento", "OnFinished" } });

            _ = Task.Run(() =>
            {
                return _viewModel.SendMetricaConversao("Saiu do Campo Profissão");
            });

            return Task.CompletedTask;
        }

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // ToList forces the lazy Select to run, so every option's IsSelected is cleared before
            // the tapped one is set. Without it, no option would be reset.
            _viewModel.OpcoesProfissao.Select(c =>
            {
                c.IsSelected = false;
                return c;
            }).ToList();

            var tapped = (ChaveValorViewModel)e.Item;
            // A null item leaves every option unselected and skips the metric. The analytics event
            // still goes out with OpcaoEscolhida as "--", and NextStep is still awaited.
            if (tapped != null)
            {
                tapped.IsSelected = true;

                _ = Task.Run(() =>
                {
                    return _viewModel.SendMetricaConversao($"Selecionou o Profissao {tapped.Value}");
                });
            }

            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Selecionou o Profissao", 
                new System.Collections.Generic.Dictionary<string, string>() {
                    { "Tela", "ProfissaoView" },
                    { "Evento", "ItemsListView_ItemTapped" },
                    {"OpcaoEscolhida", $"{ tapped?.Key}-{tapped?.Value }-{tapped?.Descricao}" }
                 });

            await _viewModel.NextStep();
        }



        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // IsBusy is reset in finally, so it returns to false after each early return and
                // after a caught exception.
                _viewModel.IsBusy = true;

                if (string.IsNullOrWhiteSpace(e.NewTextValue))
                {
                    ItemsListView.IsVisible = false;
                    return;
                }

                // Fewer than two characters hides the list: "m" shows nothing, while "me" starts
                // filtering.
                if (e.NewTextValue.Length < 2)
                {
                    ItemsListView.IsVisible = false;
                    return;
                }

                // An option matches when its Value, after ToLower and RemoveDiacritics, contains
                // the typed text processed the same way. The query is lazy, so it runs again for
                // Count and again whenever the list reads ItemsSource.
                var result = _viewModel.OpcoesProfissao.Where(i => i.Value.ToLower().RemoveDiacritics().Contains(e.NewTextValue.ToLower().RemoveDiacritics()));
                if (result.Count() == 0)
                {
                    ItemsListView.IsVisible = false;
                    return;
                }

                ItemsListView.IsVisible = true;
                ItemsListView.ItemsSource = result;
            }
            catch (Exception )
            {
                // Any failure while filtering, such as an option whose Value is null, hides the
                // list instead of propagating the exception.
                ItemsListView.IsVisible = false;
            }
            finally
            {
                _viewModel.IsBusy = false;
            }

        }
    }
}
