/*
 * Shows one quote result and opens its detail page when either the detail icon or the result grid
 * is tapped. Both tap handlers hand the bound Cotacao to OpenDetalhes. OpenDetalhes builds a text
 * summary of the quote, starts three analytics calls without awaiting them, and then pushes the
 * detail page. The grid path first plays a button effect on frmResult.
 */
using PerfilApi.Domain.Model;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultadoDataTemplate : ContentView
    {
        public ResultadoDataTemplate()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The cast assumes the sender is an Image; a null BindingContext is handled inside
        /// OpenDetalhes.
        /// </summary>
        private async void IconDetail_Tapped(object sender, EventArgs e)
        {
            var img = sender as Image;
            var c = img.BindingContext as Cotacao;

            await OpenDetalhes(c);
        }


        private async void GridDetail_Tapped(object sender, EventArgs e)
        {
            // A sender that is not a Grid, or a context that is not a Cotacao, yields null here
            // and ends at the check below without navigating.
            var cotacao = (sender as Grid)?.BindingContext as Cotacao;

            if (cotacao == null)
                return;

            // The effect is awaited, so navigation starts only after the animation completes.
            await BaseAnimation.ButtonEffect(frmResult);
            await OpenDetalhes(cotacao);
        }

        /// <summary>
        /// Same flow as the flash-offer template; the detail page is pushed onto the current
        /// navigation stack.
        /// </summary>
        private async Task OpenDetalhes(Cotacao cotacao)
        {
            if (cotacao == null)
                return;

            try
            {

                // The summary lists ten quote fields, each followed by a comma and a line break.
                // The same text is sent as the metric's Detalhes and as the work-item comment.
                var detalhes = $"Clicou em Detalhes: " +
                    $"*Seguradora:* {cotacao.Seguradora}," +
                    $"{Environment.NewLine}" +
                    $" *Assistência:* {cotacao.Assistencia}," +
                    $"{Environment.NewLine}" +
                    $" *Franquia:* {cotacao.Franquia}," +
                    $"{Environment.NewLine}" +
                    $" *Carro Reserva:* {cotacao.CarroReserva}," +
                    $"{Environment.NewLine}" +
                    $" *Cobertura:* {cotacao.Cobertura}," +
                    $"{Environment.NewLine}" +
                    $" *Danos Corporais:* {cotacao.DanosCorporais}," +
                    $"{Environment.NewLine}" +
                    $" *Danos Materiais:* {cotacao.DanosMateriais}," +
                    $"{Environment.NewLine}" +
                    $" *Danos Morais:* {cotacao.DanosMorais}," +
                    $"{Environment.NewLine}" +
                    $" *Vidros:* {cotacao.Vidros}," +
                    $"{Environment.NewLine}" +
                    $" *Valor:* {cotacao.Preco}," +
                    $"{Environment.NewLine}";

                // Fire-and-forget: a bad Chave fails inside the task and is not caught by the
                // catch below.
                _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em Detalhes", cotacao.PerfilId, Guid.Parse(cotacao.Chave)));
                // The metric is stamped with local time from DateTime.Now and copies Seguradora
                // and Franquia from the quote.
                _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().TrackMetricaConversao(new MetricaConversao("Clicou em Detalhes", Guid.Parse(cotacao.Chave), DateTime.Now)
                {
                    Seguradora = cotacao.Seguradora,
                    Franquia = cotacao.Franquia,
                    Detalhes = detalhes
                }));
                _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().AddComentarioWorkItem(detalhes, cotacao.PerfilId, Guid.Parse(cotacao.Chave)));

            }
            catch (Exception ex)
            {
                // The same label is logged whichever tap handler called OpenDetalhes.
                DependencyService.Get<IErrorService>().TrackError(ex, $"Erro IconDetail_Tapped");
            }

            finally
            {
                // Runs even when analytics setup fails, so a tap always navigates.
                await Navigation.PushAsync(new SeguroApp.Views.ResultadoCotacaoDetailPage(cotacao));
            }
        }
    }
}
