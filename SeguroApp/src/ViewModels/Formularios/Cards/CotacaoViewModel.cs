/*
 * Wraps one Cotacao for a card: ComprarCommand logs an analytics event, builds a text message from
 * the quote's fields and opens it through the platform launcher.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using PerfilApi.Domain.Model;
using SeguroApp.Services;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios.Auto;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SeguroApp.ViewModels.Formularios.Cards
{
    public class CotacaoViewModel : BaseViewModel
    {
        public CotacaoViewModel(Cotacao cotacao)
        {
            // The command only reads the stored cotacao when it runs, so the order of these two
            // assignments does not matter.
            ComprarCommand = new Command(async () => await Comprar());
            this.cotacao = cotacao;
        }

        private Cotacao cotacao;
        async Task Comprar()
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Comprar");
            // Each labelled field ends with a comma and Environment.NewLine; a null field is
            // interpolated as an empty string.
            var texto =
            $"Olá, {Environment.NewLine}" +
            $"Fiz a escolha do meu seguro: " +
            $"*Seguradora:* {this.cotacao.Seguradora}," + Environment.NewLine +
            $" *Cobertura:* {this.cotacao.Cobertura}," + Environment.NewLine +
            $" *Danos Materiais:* {this.cotacao.DanosMateriais}," + Environment.NewLine +
            $" *Vidros:* {this.cotacao.Vidros}," + Environment.NewLine +
            $" *Franquia:* {this.cotacao.Franquia}," + Environment.NewLine +
            $" *Valor:* {this.cotacao.Preco}," + Environment.NewLine;

            // Uri.EscapeDataString percent-encodes the newlines, asterisks and accents, so the
            // whole message travels as one query value.
            await Launcher.OpenAsync(new Uri($"https://corretora-api.example/api/GetWhatsApp?code=YOUR_FUNCTION_KEY&texto={Uri.EscapeDataString(texto)}"));
        }

        public ICommand ComprarCommand { get; set; }
    }
}
