/*
 * Card for an expired offer. Its button animates, logs a request to talk with a consultant as a
 * comment and a tag in the background, and then opens an external link whose query carries a
 * prefilled message.
 */
using PerfilApi.Domain.Model;
using SeguroApp.Services.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfertaRelampagoExpiradaDataTemplate : ContentView
    {
        public OfertaRelampagoExpiradaDataTemplate()
        {
            InitializeComponent();
        }

        private async void Button_EnviarDadosRenovacao(object sender, EventArgs e)
        {
            // The sender is cast to Frame; a binding context that is not a Cotacao returns before
            // any animation or logging.
            Cotacao cotacao = (sender as Frame).BindingContext as Cotacao;

            if (cotacao == null)
                return;

            await BaseAnimation.ButtonEffect(frmVisualizar);

            var detalhesOferta = "Clicou falar com um consultor, oferta buscador expirada.";

            // Both analytics calls are unawaited, so the link opens without waiting for them.
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().AddComentarioWorkItem(detalhesOferta, cotacao.PerfilId, Guid.Parse(cotacao.Chave)));
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em Falar com Consultor", cotacao.PerfilId, Guid.Parse(cotacao.Chave)));

            var mensagemWpp = "Olá, " + Environment.NewLine +
                "Minha oferta Buscador expirou, gostaria de conversar com um consultor on-line para verificar a disponibilidade.";

            await Launcher.OpenAsync(new Uri($"https://app-backend.example/api/GetWhatsApp?code=FUNCTION_KEY_PLACEHOLDER&texto={mensagemWpp}"));
        }
    }
}
