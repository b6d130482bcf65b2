/*
 * Shows a checkout page for a given quotation, binds it to a view model that also receives the
 * page's navigation, and logs an analytics event on appearing.
 */
using PerfilApi.Domain.Model;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SeguroACaminhoPage : ContentPage
    {
        public SeguroACaminhoPage(Cotacao cotacao)
        {
            InitializeComponent();
            BindingContext = new SeguroACaminhoPageViewModel(cotacao, Navigation);
        }

        protected override void OnAppearing()
        {
            // This runs on every appearance, not just the first, and before base.OnAppearing.
            DependencyService.Get<IAnalyticsService>()
                .TrackInfo("Entrou Seu Seguro esta a Caminho");

            base.OnAppearing();
        }
    }
}
