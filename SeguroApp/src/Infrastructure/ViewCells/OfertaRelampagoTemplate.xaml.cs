/*
 * Code-behind for the live flash-offer card. Binding an unexpired quote copies its deadline and
 * starts a one-second timer that refreshes the day, hour, minute and second labels until the
 * deadline passes or the card is rebound. Each timer captures the generation counter when it
 * starts, so a rebound card runs only the timer of its current quote. Taps on the icon or grid log
 * and then open the details, and the button starts checkout through the navigation service.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using PerfilApi.Domain.Extensions;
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
    public partial class OfertaRelampagoTemplate : ContentView
    {
        /// <summary>
        /// Working copy of the deadline.
        /// </summary>
        private DateTime dataExpiracao;
        /// <summary>
        /// Incremented on each binding change; timers from earlier bindings stop when it no longer matches.
        /// </summary>
        private int geracaoTimer;
        /// <summary>
        /// Keeps the current timer running: set true when a countdown starts and false once
        /// CheckClock sees the deadline has passed.
        /// </summary>
        private bool contador;

        public OfertaRelampagoTemplate()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Incremented before the expiry test, so rebinding to a null or expired quote also
            // stops the running timer and leaves the labels at their last values.
            geracaoTimer++;
            Cotacao cotacao = BindingContext as Cotacao;
            
            // The countdown starts only for a quote still unexpired in UTC. Every rebinding that
            // passes this test starts a new one-second timer; any rebinding retires the previous one.
            if (cotacao != null && cotacao.DataExpiracao > Clock.UtcNow())
            {
                contador = true;
                dataExpiracao = cotacao.DataExpiracao;
                StartClock(cotacao);
            }
        }

        private void StartClock(Cotacao cotacao)
        {
            int geracao = geracaoTimer;
            // The first tick comes one second after start, so the labels keep their XAML values
            // until then; the && short-circuits, so once the generation changes CheckClock is not
            // called and the false result stops the timer.
            Device.StartTimer(TimeSpan.FromSeconds(1), () => geracao == geracaoTimer && CheckClock());
        }

        private bool CheckClock()
        {
            // The label update is queued to the main thread, while the expiry test below runs on
            // the calling thread, so the final tick still writes one set of values.
            Device.BeginInvokeOnMainThread(() =>
            {
                TimeSpan ts = dataExpiracao - Clock.UtcNow();

                // Example: 1 day 2 h 3 min 4 s left gives TotalDays 1.08, shown as 1, then 2, 3
                // and 4; days are truncated, and the other parts are TimeSpan components.
                lblDias.Text = $" {(int)ts.TotalDays} ";
                lblHoras.Text = $" {ts.Hours} ";
                lblMinutos.Text = $" {ts.Minutes} ";
                lblSegundos.Text = $" {ts.Seconds} ";
            });

            // Only a deadline strictly earlier than now ends the countdown; the false result then
            // stops this timer.
            if (dataExpiracao < Clock.UtcNow())
            {
                contador = false;
            }

            return contador;
        }

        /// <summary>
        /// No null check here; OpenDetalhes returns early on a null quote.
        /// </summary>
        private async void IconDetail_Tapped(object sender, EventArgs e)
        {
            Cotacao cotacao = ((Image)sender).BindingContext as Cotacao;
            await OpenDetalhes(cotacao);
        }

        private async void GridDetail_Tapped(object sender, EventArgs e)
        {
            Cotacao cotacao = ((Grid)sender).BindingContext as Cotacao;
            if (cotacao == null)
                return;

            await OpenDetalhes(cotacao);
        }

        /// <summary>
        /// The sender must be a Button; checkout starts for the bound quote through the navigation
        /// service.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            Cotacao cotacao = ((Button)sender).BindingContext as Cotacao;
            if (cotacao == null)
                return;

            await DependencyService.Get<ICompraNavigation>().InicializarCheckout(Navigation, cotacao);
        }

        /// <summary>
        /// Same logging as the standard card, but details open modally, in their own NavigationPage
        /// so that checkout and custom results can push from them.
        /// </summary>
        private async Task OpenDetalhes(Cotacao cotacao)
        {
            if (cotacao == null)
                return;           

            // Failures while building the text or starting the tasks are reported and do not stop
            // navigation; Guid.Parse failures inside the tasks are not seen here.
            try
            {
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
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro IconDetail_Tapped");
            }
            finally
            {
                // Runs in finally, so the modal opens even when the logging step throws.
                await Navigation.PushModalAsync(new NavigationPage(new ResultadoCotacaoDetailPage(cotacao)));
            }
            
        }
    }
}
