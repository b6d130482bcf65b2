/*
 * Handles the renewal-data button on a quote card. It reads the Cotacao bound to the tapped Frame
 * and plays a button effect. It sends the quote's fields to the analytics service as a comment and
 * a tag, then opens EnviarDadosRenovacaoPage modally for that quote. Both analytics calls run on
 * background tasks that are not awaited, so navigation never waits for them.
 */
using SeguroApp.Services.Interfaces;
using SeguroApp.Views.Formularios;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformarApoliceDataTemplate : ContentView
    {
        public InformarApoliceDataTemplate()
        {
            InitializeComponent();
        }

        private async void Button_EnviarDadosRenovacao(object sender, System.EventArgs e)
        {
            // A binding context that is not a Cotacao becomes null through the cast and ends the
            // handler without animation or navigation.
            var cotacao = ((Frame)sender).BindingContext as PerfilApi.Domain.Model.Cotacao;
            if (cotacao == null)
                return;

            await BaseAnimation.ButtonEffect(frmVisualizar);

            // Each field gets a starred label and ends with a comma and a newline, including the
            // last one.
            var msg = "Clicou em Enviar Dados Renovação: *Seguradora:* " + cotacao.Seguradora + "," + Environment.NewLine +
              " *Assistência:* " + cotacao.Assistencia + "," + Environment.NewLine +
              " *Franquia:* " + cotacao.Franquia + "," + Environment.NewLine +
              " *Carro Reserva:* " + cotacao.CarroReserva + "," + Environment.NewLine +
              " *Cobertura:* " + cotacao.Cobertura + "," + Environment.NewLine +
              " *Danos Corporais:* " + cotacao.DanosCorporais + "," + Environment.NewLine +
              " *Danos Materiais:* " + cotacao.DanosMateriais + "," + Environment.NewLine +
              " *Danos Morais:* " + cotacao.DanosMorais + "," + Environment.NewLine +
              " *Vidros:* " + cotacao.Vidros + "," + Environment.NewLine +
              " *Valor:* " + cotacao.Preco + "," + Environment.NewLine;

            // Guid.Parse runs inside the task, so a malformed Chave faults that task rather than
            // this handler.
            Task.Run(()
                => DependencyService.Get<IAnalyticsService>().AddComentarioWorkItem(msg, cotacao.PerfilId, Guid.Parse(cotacao.Chave)));

            Task.Run(()
                => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em Enviar Dados Renovação", cotacao.PerfilId, Guid.Parse(cotacao.Chave)));

            // The modal page opens only after the button effect has finished.
            await Navigation.PushModalAsync(new EnviarDadosRenovacaoPage(cotacao));
        }
    }
}
