/*
 * Shows an offer card with a live countdown and opens the quote's detail page on tap. When the
 * binding context becomes a Cotacao whose expiry is still ahead, a one-second timer starts and
 * each tick writes the remaining days, hours, minutes and seconds to four labels on the main
 * thread. The timer stops once the expiry passes or the binding context changes again. Tapping the
 * icon or the card logs the click to analytics in the background and then pushes the detail page.
 */
using PerfilApi.Domain.Model;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PerfilApi.Domain.Extensions;

namespace SeguroApp.Infrastructure.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfertaRelampagoDataTemplate : ContentView
    {
        /// <summary>
        /// Expiry of the bound offer, compared against Clock.UtcNow() on each tick, so the shown
        /// remaining time tracks the real clock.
        /// </summary>
        private DateTime dataExpiracao;
        /// <summary>
        /// True while the countdown should keep going; CheckClock returns it to the timer and
        /// clears it once dataExpiracao has passed.
        /// </summary>
        private bool contador;
        /// <summary>
        /// Bumped on every binding change; a timer started under an older value stops on its next tick.
        /// </summary>
        private int geracao;
        public OfertaRelampagoDataTemplate()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Incremented before the type check, so switching to a non-Cotacao or already expired
            // context also stops a running timer.
            geracao++;

            Cotacao c = BindingContext as Cotacao;

            // A missing or expired quote leaves the labels untouched and starts no timer.
            if (c != null && c.DataExpiracao > Clock.UtcNow())
            {
                contador = true;
                dataExpiracao = c.DataExpiracao;
                // Each binding change stops earlier timers; a future expiry starts a new one.
                StartClock(c);
            }
        }

        private void StartClock(Cotacao cotacao)
        {
             // The generation is captured at start; Device.StartTimer repeats while the callback
             // returns true, and the && skips CheckClock and ends the timer once geracao has moved
             // on.
             int atual = geracao;
             Device.StartTimer(TimeSpan.FromSeconds(1), () => atual == geracao && CheckClock());
        }
        
        private bool CheckClock()
        {
            // The real clock advancing makes the remaining time shown drop by about one second per tick.
            Device.BeginInvokeOnMainThread(() =>
            {
                TimeSpan tsDif = dataExpiracao - Clock.UtcNow();
                
                // Casting TotalDays truncates, so 1.9 days shows 1 while Hours, Minutes and
                // Seconds show the remainder, e.g. 1 day 2 h 3 min 4 s gives 1, 2, 3, 4.
                lblDias.Text = string.Format(" {0} ", (int)tsDif.TotalDays);
                lblHoras.Text = string.Format(" {0} ", tsDif.Hours);
                lblMinutos.Text = string.Format(" {0} ", tsDif.Minutes);
                lblSegundos.Text = string.Format(" {0} ", tsDif.Seconds);
                
                return;
            });

            // The label update above is only queued, so the final tick's refresh still runs even
            // when this check makes the timer stop.
            if (dataExpiracao < Clock.UtcNow())
            {
                contador = false;
            }

            return contador;
        }

        private async void IconDetail_Tapped(object sender, EventArgs e)
        {
            var img = sender as Image;
            // A binding context that is not a Cotacao gives null, which OpenDetalhes ignores.
            var c = img.BindingContext as Cotacao;

            await OpenDetalhes(c);
        }


        private async void GridDetail_Tapped(object sender, EventArgs e)
        {
            var cotacao = (sender as Grid)?.BindingContext as Cotacao;

            if (cotacao == null)
                return;

            // The effect on frmResult is awaited first, so the page push waits for the animation.
            await BaseAnimation.ButtonEffect(frmResult);
            await OpenDetalhes(cotacao);
        }

        private async Task OpenDetalhes(Cotacao cotacao)
        {
            // Returning here happens before the try, so a null quote pushes no page.
            if (cotacao == null)
                return;

            try
            {

                // Same labelled, one-field-per-line format as the purchase click, prefixed for the
                // details click; it feeds both the metric and the work-item comment.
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

                // The three analytics calls run as unawaited tasks, so their failures, including a
                // Chave that is not a GUID, never reach the catch; it covers only building the
                // summary and starting the tasks.
                _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em Detalhes", cotacao.PerfilId, Guid.Parse(cotacao.Chave)));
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
                DependencyService.Get<IErrorService>().TrackError(ex, $"Erro IconDetail_Tapped");
            }
            finally
            {
                // Placed in finally so the detail page opens even if starting the analytics work
                // throws.
                await Navigation.PushAsync(new Views.ResultadoCotacaoDetailPage(cotacao));
            }
        }
    }
}
