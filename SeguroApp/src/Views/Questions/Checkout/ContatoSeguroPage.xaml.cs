/*
 * Xamarin.Forms page that binds a view model built from the given Cotacao and this page's
 * navigation, and logs an analytics event whenever it appears.
 */
using PerfilApi.Domain.Model;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContatoSeguroPage : ContentPage
    {
        public ContatoSeguroPage(Cotacao cotacao)
        {
            InitializeComponent();
            BindingContext = new ContatoSeguroPageViewModel(cotacao, Navigation);
        }

        protected override void OnAppearing()
        {
            // OnAppearing fires each time the page becomes visible again, so this event is logged
            // on every return, not just the first display.
            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou em Contato Seguro");
            base.OnAppearing();
        }
    }
}
