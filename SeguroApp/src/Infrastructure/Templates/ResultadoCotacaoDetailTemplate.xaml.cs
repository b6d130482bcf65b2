/*
 * Detail view for one quote, bound to a ResultadoCotacaoDetailPageViewModel built from it. The
 * image stack and main grid take a colour chosen from the insurer name. The buy button builds a
 * summary of the chosen coverage, opens an external link with that summary as an escaped query
 * value, and then sends a tag in the background.
 */
using PerfilApi.Domain.Model;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultadoCotacaoDetailTemplate : ContentView
    {
        ResultadoCotacaoDetailPageViewModel _viewmodel;

        public ResultadoCotacaoDetailTemplate(Cotacao cotacao)
        {
            InitializeComponent();
            // The view model must be assigned before SetColor runs, because SetColor reads
            // _viewmodel.Cotacao.
            BindingContext = _viewmodel = new ResultadoCotacaoDetailPageViewModel(Navigation, cotacao);
            stkImage.BackgroundColor = SetColor();
            grd_main.BackgroundColor = SetColor();
        }

        async void Comprar_Clicked(Object sender, EventArgs e)
        {
            // The button's own binding context is used; if it is not a Cotacao nothing is logged
            // or opened.
            Cotacao cotacao = (sender as Button).BindingContext as Cotacao;

            if (cotacao == null)
                return;
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Comprar");
            var detalhes =
                "Olá, " + Environment.NewLine +
                "Fiz a escolha do meu seguro: " +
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

            // Uri.EscapeDataString keeps the line breaks, spaces and commas of the summary intact
            // inside the query; the tag task starts only after the launcher call completes.
            await Launcher.OpenAsync(new Uri($"https://app-backend.example/api/GetWhatsApp?code=FUNCTION_KEY_PLACEHOLDER&texto={Uri.EscapeDataString(detalhes)}"));
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em Comprar", cotacao.PerfilId, Guid.Parse(cotacao.Chave)));
        }

        Color SetColor()
        {
            // Matching is by substring on the upper-cased name, checked in order: a name
            // containing "azul" in any case gives #004994, one containing both keywords takes the
            // first, and anything else gets AppSettings.GreenPrimaryColor.
            if (_viewmodel.Cotacao.Seguradora.ToUpper().Contains("AZUL"))
                return Color.FromHex("#004994");
            else if (_viewmodel.Cotacao.Seguradora.ToUpper().Contains("ALIRO"))
                return Color.FromHex("#0ab39c");
            else
                return AppSettings.GreenPrimaryColor;
        }


    }
}
