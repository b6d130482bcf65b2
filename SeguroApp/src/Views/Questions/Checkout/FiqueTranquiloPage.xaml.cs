/*
 * Xamarin.Forms page that binds its XAML to a view model built from the given Cotacao and logs an
 * analytics event whenever it appears.
 */
using FFImageLoading.Forms;
using PerfilApi.Domain.Model;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiqueTranquiloPage : ContentPage
    {
        public FiqueTranquiloPage(Cotacao cotacao)
        {
            InitializeComponent();

            // The view model receives this page's Navigation, tying any navigation it performs to
            // this page's stack.
            BindingContext = new FiqueTranquiloPageViewModel(cotacao, Navigation);
        }

        protected override void OnAppearing()
        {
            // OnAppearing runs on every appearance, so the event is logged each time, before the
            // base handler runs.
            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou em Fique Tranquilo Page");
            base.OnAppearing();
        }
    }
}
