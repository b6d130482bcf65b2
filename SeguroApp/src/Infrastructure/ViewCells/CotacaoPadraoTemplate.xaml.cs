/*
 * Code-behind for the standard quote card. Its button hands the bound quote to the checkout
 * navigation service. Tapping the card grid logs the tap through three background analytics calls
 * and then pushes the quote's detail page onto the current navigation stack. The quote comes from
 * the tapped control's binding context, and a missing one ends the handler without logging or
 * navigating.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using PerfilApi.Domain.Model;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Infrastructure.Interfaces.Navigation;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CotacaoPadraoTemplate : ContentView
    {
        public CotacaoPadraoTemplate()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The sender is cast to Button, so this handler must be wired only to a Button; a context
        /// that is not a Cotacao yields null and nothing happens.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            Cotacao cotacao = ((Button)sender).BindingContext as Cotacao;
            if (cotacao == null)
                return;

            await DependencyService.Get<ICompraNavigation>().InicializarCheckout(Navigation, cotacao);
        }

        private async Task OpenDetalhes(Cotacao cotacao)
        {
            if (cotacao == null)
                return;            

            try
            {
                // The same text serves as the conversion metric's details and as the work item
                // comment; every field ends with a comma and a line break, giving ten lines.
                string comentario = $"Clicou em Detalhes: " +
                                   $"*Seguradora:* {cotacao.Seguradora}," + Environment.NewLine +
                                   $" *Assistência:* {cotacao.Assistencia}," + Environment.NewLine +
                                   $" *Franquia:* {cotacao.Franquia}," + Environment.NewLine +
                                   $" *Carro Reserva:* {cotacao.CarroReserva}," + Environment.NewLine +
                                   $" *Cobertura:* {cotacao.Cobertura}," + Environment.NewLine +
                                   $" *Danos Corporais:* {cotacao.DanosCorporais}," + Environment.NewLine +
                                   $" *Danos Materiais:* {cotacao.DanosMateriais}," + Environment.NewLine +
                                   $" *Danos Morais:* {cotacao.DanosMorais}," + Environment.NewLine +
                                   $" *Vidros:* {cotacao.Vidros}," + Environment.NewLine +
                                   $" *Valor:* {cotacao.Preco}," + Environment.NewLine;

                // Each call runs on the thread pool and is not awaited, so the page opens without
                // waiting for analytics; Guid.Parse runs inside each task, so a Chave that is not
                // a GUID faults only that task and never reaches the catch below.
                _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em Detalhes", cotacao.PerfilId, Guid.Parse(cotacao.Chave)));

                _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().TrackMetricaConversao(
                    new MetricaConversao("Clicou em Detalhes", Guid.Parse(cotacao.Chave), DateTime.Now)
                    {
                        Seguradora = cotacao.Seguradora,
                        Franquia = cotacao.Franquia,
                        Detalhes = comentario,
                    }));

                _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().AddComentarioWorkItem(comentario, cotacao.PerfilId, Guid.Parse(cotacao.Chave)));
            }
            catch (Exception ex)
            {
                // Reached only for failures while building the text or starting the tasks.
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro IconDetail_Tapped");
            }
            finally
            {
                // Placed in finally, so the detail page opens even when the logging step throws.
                await Navigation.PushAsync(new ResultadoCotacaoDetailPage(cotacao));
            }          
        }

        /// <summary>
        /// The sender is cast to Grid, so this must be attached to a gesture on a Grid.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Cotacao cotacao = ((Grid)sender).BindingContext as Cotacao;
            if (cotacao == null)
                return;
              
            await OpenDetalhes(cotacao);
        }
    }
}
