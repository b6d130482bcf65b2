/*
 * Code-behind for the expired flash-offer card: tapping the frame plays the button effect, logs
 * the click twice in the background and opens a chat-request link carrying a fixed message.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using PerfilApi.Domain.Model;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfertaRelampagoExpiradaTemplate : ContentView
    {
        public OfertaRelampagoExpiradaTemplate()
        {
            InitializeComponent();
        }

        private async void Button_FalarConsultor(object sender, EventArgs e)
        {
            // Without a Cotacao in the frame's binding context nothing happens.
            Cotacao cotacao = ((Frame)sender).BindingContext as Cotacao;
            if (cotacao == null)
                return;

            await BaseAnimation.ButtonEffect(frmVisualizar);

            // A fixed text; unlike the other cards, it includes no quote fields.
            string comentario = $"Clicou falar com um consultor, oferta buscador expirada.";

            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().AddComentarioWorkItem(comentario, cotacao.PerfilId, Guid.Parse(cotacao.Chave)));
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em Falar com Consultor", cotacao.PerfilId, Guid.Parse(cotacao.Chave)));

            // The message, line break included, is appended as the texto query value, and the
            // resulting URI is handed to the system launcher.
            string msg = $"Olá, {Environment.NewLine}Minha oferta Buscador expirou, gostaria de conversar com um consultor on-line para verificar a disponibilidade.";
            await Launcher.OpenAsync(new Uri("https://functions.example/api/GetWhatsApp?code=YOUR_FUNCTION_KEY&texto=" + msg));
        }    
    }
}
