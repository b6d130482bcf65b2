/*
 * Shows the CotacaoResultado items of a ResultadoCotacaoViewModel in collectionResultados and lets
 * the user narrow them by typed text or by flags chosen on a modal filter page. The view model
 * either comes from the caller or is built from the value stored under "ChaveResultadoPronto".
 * When neither is available, resultadoVieModel stays null, OnAppearing loads nothing, and the
 * search and button handlers return at once. Search and filter each replace ItemsSource outright,
 * so whichever ran last decides what is shown.
 */
using PerfilApi.Domain.Model;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using SeguroApp.Views.Formularios;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SeguroApp.Views.Pages
{
    public partial class ResultadoCotacao : ContentPage
    {
        /// <summary>
        /// Created once per page and subscribed once in each constructor, so pushing it again from
        /// Button_Filtrar_Clicked adds no extra handlers.
        /// </summary>
        FiltrarResultadoPage filterPage;
        readonly ResultadoCotacaoViewModel resultadoVieModel;

        public ResultadoCotacao()
        {
            filterPage = new FiltrarResultadoPage();

            InitializeComponent();
            // Only the first stored entry for the key is used. With no entry, the page has no view
            // model and no BindingContext.
            var chaveValor = DependencyService.Get<IChaveValorDB>().GetByKeyId("ChaveResultadoPronto").FirstOrDefault();
            if (chaveValor != null)
            {
                var viewModel = new ResultadoCotacaoViewModel();
                viewModel.Chave = chaveValor.Value;

                resultadoVieModel = viewModel;
                BindingContext = resultadoVieModel;
            }
            filterPage.OnFilterTapped += FilterPage_OnFilterTapped;
        }

        public ResultadoCotacao(ResultadoCotacaoViewModel resultadoVieModel)
        {
            filterPage = new FiltrarResultadoPage();
            InitializeComponent();

            this.resultadoVieModel = resultadoVieModel;
            BindingContext = this.resultadoVieModel;
            filterPage.OnFilterTapped += FilterPage_OnFilterTapped;
        }

        /// <summary>
        /// Each checked flag unions in the quotes that match it. Union drops items already present,
        /// so a quote that is both EhBoleto and FranquiaReduzida appears once when both boxes are
        /// checked. Items keep the order of the first flag that matched them.
        /// </summary>
        void FilterPage_OnFilterTapped(bool boleto, bool cartaoDeCredito, bool debito, bool cartaoPorto, bool franquiaReduzida)
        {
            var tempList = new System.Collections.Generic.List<CotacaoResultado>();
            if (boleto)
            {
                tempList = tempList.Union(resultadoVieModel.Cotacoes.Where(x => x.EhBoleto)).ToList();
            }
            if (cartaoDeCredito)
            {
                tempList = tempList.Union(resultadoVieModel.Cotacoes.Where(x => x.EhCredito)).ToList();
            }
            if (debito)
            {
                tempList = tempList.Union(resultadoVieModel.Cotacoes.Where(x => x.EhDebito)).ToList();
            }
            if (cartaoPorto)
            {
                tempList = tempList.Union(resultadoVieModel.Cotacoes.Where(x => x.EhCartaoPorto)).ToList();
            }
            if (franquiaReduzida)
            {
                tempList = tempList.Union(resultadoVieModel.Cotacoes.Where(x => x.FranquiaReduzida)).ToList();
            }

            //nenhum filtro
            if (!boleto && !cartaoDeCredito && !debito && !cartaoPorto && !franquiaReduzida)
            {
                // With no flag checked, the full Cotacoes collection is shown instead of the empty
                // tempList.
                collectionResultados.ItemsSource = resultadoVieModel.Cotacoes;
            }
            //com algum filtro
            else
            {
                collectionResultados.ItemsSource = tempList;

            }
        }

        /// <summary>
        /// The loading indicator is shown before the fetch and hidden after it. GetCotacoes runs
        /// again every time the page appears.
        /// </summary>
        protected override async void OnAppearing()
        {
            loading.IsVisible = true;
            base.OnAppearing();
            if (resultadoVieModel != null)
                await resultadoVieModel.GetCotacoes();
            loading.IsVisible = false;
        }

        private void SearchResultados_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (resultadoVieModel == null) return;
            // Both sides are lowercased and stripped of diacritics, so typing "sao" matches "São".
            // Empty text matches every insurer, because Contains("") is true.
            collectionResultados.ItemsSource = resultadoVieModel.Cotacoes.Where(i => i.Seguradora.ToLower().RemoveDiacritics().Contains(e.NewTextValue.ToLower().RemoveDiacritics()));
        }
        private async void Button_Comparar_Clicked(object sender, EventArgs e)
        {
            if (resultadoVieModel == null) return;
            // Chave is parsed as a Guid on every click. The analytics tasks are discarded, so the
            // click handler does not wait for them.
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em Comparar", resultadoVieModel.PerfilId, Guid.Parse(resultadoVieModel.Chave)));
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().TrackMetricaConversao(
                new MetricaConversao("Clicou em Comparar", Guid.Parse(resultadoVieModel.Chave), DateTime.Now)));

        }

        private async void Button_Filtrar_Clicked(object sender, EventArgs e)
        {
            if (resultadoVieModel == null) return;
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em Filtrar", resultadoVieModel.PerfilId, Guid.Parse(resultadoVieModel.Chave)));
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().TrackMetricaConversao(
                new MetricaConversao("Clicou em Filtrar", Guid.Parse(resultadoVieModel.Chave), DateTime.Now)));

            // The same filterPage instance is shown each time.
            await Navigation.PushModalAsync(filterPage);
        }

        private async void Button_Custommizar_Clicked(object sender, EventArgs e)
        {
            if (resultadoVieModel == null) return;
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em Customizar", resultadoVieModel.PerfilId, Guid.Parse(resultadoVieModel.Chave)));
            DependencyService.Get<IEventTracker>().SendEvent("clicou_customizar");
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().TrackMetricaConversao(
                new MetricaConversao("Clicou em Customizar", Guid.Parse(resultadoVieModel.Chave), DateTime.Now)));

            // The page receives the profile id and the parsed key, the same values sent with the
            // analytics tag.
            var customPage = new CustomizarCoberturaPage(resultadoVieModel.PerfilId, Guid.Parse(resultadoVieModel.Chave));

            await Navigation.PushModalAsync(customPage);
        }
    }
}
