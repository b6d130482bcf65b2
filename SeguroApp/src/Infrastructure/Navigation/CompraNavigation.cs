/*
 * Starts checkout for a chosen quote. It first records the click: a direct info event, then
 * unawaited background tasks for a tag, a work-item comment and a conversion metric that share one
 * formatted summary of the quote, plus an event carrying insurer, deductible, spare car and glass
 * values. It then pushes either the payment page or an intro page, chosen by a static flag on App.
 */
using PerfilApi.Domain.Model;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Infrastructure.Interfaces.Navigation;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.Views.Questions.Checkout;
using SeguroApp.Views.Questions.Checkout.V2;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Navigation
{
    public class CompraNavigation : ICompraNavigation
    {
        public async Task InicializarCheckout(INavigation navigation, Cotacao cotacao)
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Comprar");
            // Guid.Parse runs inside each task lambda, so a Chave that is not a GUID faults that
            // task instead of stopping this method or the navigation.
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em Comprar", cotacao.PerfilId, Guid.Parse(cotacao.Chave)));

            // Each field sits on its own line with the label between asterisks; this same text
            // feeds both the work-item comment and the conversion metric.
            var detalhes = $"Clicou em comprar: " +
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

            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().AddComentarioWorkItem(detalhes, cotacao.PerfilId, Guid.Parse(cotacao.Chave)));
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().TrackMetricaConversao(new MetricaConversao("Clicou em Comprar", Guid.Parse(cotacao.Chave), DateTime.Now)
            {
                Seguradora = cotacao.Seguradora,
                Franquia = cotacao.Franquia,
                Detalhes = detalhes
            }));

            var campanhaConsumo = new System.Collections.Generic.Dictionary<string, string>
            {
                { "Seguradora", cotacao.Seguradora },
                { "Franquia", cotacao.Franquia },
                { "CarroReserva", cotacao.CarroReserva },
                { "Vidros", cotacao.Vidros }
            };

            DependencyService.Get<IEventTracker>().SendEvent("iniciou_checkout_compra_online", campanhaConsumo);

            // The flag is set before the intro page is pushed, so every later call while it stays
            // true goes straight to FormaPagamentoPage with TesteAB.VersionA.
            if (App.UsuarioJaViuOnboardingCheckoutNaSessao)
            {
                await navigation.PushAsync(new FormaPagamentoPage(cotacao, TesteAB.VersionA));
            }
            else
            {
                App.UsuarioJaViuOnboardingCheckoutNaSessao = true;
                await navigation.PushAsync(new SeguroACaminhoPage(cotacao));
            }
        }
    }
}
