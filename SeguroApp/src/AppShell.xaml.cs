/*
 * Defines the app's shell. The constructor hides the tab bar and registers the routes that other
 * pages navigate by. Each menu handler except Servicos_Clicked first records an analytics event
 * through the IAnalyticsService obtained from DependencyService, then acts. Most handlers open a
 * page on the current shell's navigation, either pushed or shown modally inside a WebViewPage,
 * while AtendimentoOnLine_Clicked hands a chat URL to the system launcher.
 */
using Microsoft.AppCenter.Analytics;
using SeguroApp.Views;
using SeguroApp.Views.Pages;
using SeguroApp.Views.Questions;
using System;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using SeguroApp.Services.Interfaces;
using LiteDB;

namespace SeguroApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            Shell.SetTabBarIsVisible(this, false);

            Routing.RegisterRoute(nameof(Cotacoes), typeof(Cotacoes));
            Routing.RegisterRoute(nameof(TipoVeiculoPage), typeof(TipoVeiculoPage));
            Routing.RegisterRoute(nameof(ResultadoCotacao), typeof(ResultadoCotacao));
            // This nested route lets ResultadoCotacao be reached relative to Cotacoes, in addition
            // to the global route registered just above.
            Routing.RegisterRoute("Cotacoes/ResultadoCotacao", typeof(ResultadoCotacao));
        }
        /// <summary>
        /// Both overrides only forward to the base implementation.
        /// </summary>
        protected override void OnNavigating(ShellNavigatingEventArgs args)
        {
            base.OnNavigating(args);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void AtendimentoOnLine_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou para falar com corretor on-line");

            // The greeting spans two lines through Environment.NewLine and is appended unchanged
            // to the query as the texto parameter.
            string texto = "Olá, " + Environment.NewLine + "Gostaria de conversar com um corretor on-line.";
            
            await Launcher.OpenAsync($"https://chat-api.example/api/GetWhatsApp?code=YOUR_FUNCTION_KEY&texto=" + texto);
        }

        private async void Sobre_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em Sobre");
            await Shell.Current.Navigation.PushAsync(new AboutPage());
        }

        private async void FaleConosco_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Fale Conosco");

            // This page is shown modally, whereas AboutPage is pushed onto the shell's own
            // navigation stack.
            await Shell.Current.Navigation.PushModalAsync(new WebViewPage("https://forms.office.com/Pages/ResponsePage.aspx?id=YOUR_FORM_ID"));

        }

        private async void TermosUso_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Termos de Uso");
            await Shell.Current.Navigation.PushModalAsync(new WebViewPage("https://insurance-portal.example/Home/TermosDeUso"));

        }

        private async void PoliticaPrivacidade_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Políticas de Privacidade");
            await Shell.Current.Navigation.PushModalAsync(new WebViewPage("https://insurance-portal.example/Home/PoliticaPrivacidade"));

        }

        private async void Servicos_Clicked(object sender, EventArgs e)
        {

            // Wrapping TipoAtendimento in a NavigationPage gives the modal its own navigation
            // stack, so pages it pushes stay inside the modal.
            var tipoAtendimentoPageNav = new NavigationPage(new TipoAtendimento());
            await Shell.Current.Navigation.PushModalAsync(tipoAtendimentoPageNav);
        }
    }
}
