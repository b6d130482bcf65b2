/*
 * Handlers that report a deliberately thrown test exception to the error service, or log an
 * analytics event and then open a web endpoint through the platform launcher.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using SeguroApp.Services.Interfaces;


namespace SeguroApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WhatsAppPage : ContentPage
    {

        void BtnErro_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Throwing and catching right away gives TrackError an exception that has actually
                // been thrown, so it carries a stack trace.
                throw new ApplicationException("Criacao Erro de teste");
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
        }

        async void BtnWhats_Clicked(object sender, EventArgs e)
        {
            // The screen and event names go along as properties, so this click can be told apart
            // from others.
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou WhatsApp", new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "WhatsAppPage" }, { "Evento", "BtnWhats_Clicked" } });
            // Launcher hands the URI to the platform to open outside the app.
            await Launcher.OpenAsync(new Uri("https://seguros-api.example/api/GetWhatsApp?code=<FUNCTION_KEY>&texto=Ola, gostaria de conversar com um corretor on line."));
        }
    }
}
