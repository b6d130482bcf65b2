/*
 * Code-behind for the card asking the user to send their current policy. Tapping its frame plays
 * the button effect, logs the click through two background analytics calls, and then opens the
 * renewal-data form modally for the bound quote.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using PerfilApi.Domain.Model;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.Views.Formularios;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformarApoliceTemplate : ContentView
    {
        public InformarApoliceTemplate()
        {
            InitializeComponent();
        }

        private async void Button_EnviarDadosRenovacao(object sender, EventArgs e)
        {
            // The sender must be a Frame; without a Cotacao in its binding context the tap does
            // nothing, not even the animation.
            Cotacao cotacao = ((Frame)sender).BindingContext as Cotacao;
            if (cotacao == null)
                return;

            // Awaited first, so logging and the modal wait for the effect on frmVisualizar to
            // finish.
            await BaseAnimation.ButtonEffect(frmVisualizar);

            // Same field layout as the details log, each field ending in a comma and a line break,
            // with its own leading label.
            string comentario = $"Clicou em Enviar Dados Renovação: " +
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

            // Neither task is awaited; a Chave that is not a GUID faults only its own task, and
            // the modal still opens.
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().AddComentarioWorkItem(comentario, cotacao.PerfilId, Guid.Parse(cotacao.Chave)));
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em Enviar Dados Renovação", cotacao.PerfilId, Guid.Parse(cotacao.Chave)));

            // Shown modally and not wrapped in a NavigationPage.
            await Navigation.PushModalAsync(new EnviarDadosRenovacaoPage(cotacao));
        }
    }
}
