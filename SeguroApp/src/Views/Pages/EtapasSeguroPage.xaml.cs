/*
 * Shows the steps of an insurance quote: the constructor builds an EtapasSeguroPageViewModel from
 * the given Cotacao and this page's Navigation, and the button tap awaits that model's
 * IniciarCheckout.
 */
using PerfilApi.Domain.Model;
using SeguroApp.Services;
using SeguroApp.ViewModels.Onboarding;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EtapasSeguroPage : ContentPage
    {
        private EtapasSeguroPageViewModel _viewModel;
        public EtapasSeguroPage(Cotacao cotacao)
        {
            InitializeComponent();
            // A new view model is built for each page instance, so two EtapasSeguroPage instances
            // for different quotes do not share state.
            this.BindingContext = _viewModel = new EtapasSeguroPageViewModel(cotacao, Navigation);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void VisualizarProposta_Tapped(object sender, EventArgs e)
        {
        }

        private async void VisualizarApolice_Tapped(object sender, EventArgs e)
        {
        }

        private async void AssinarProposta_Tapped(object sender, EventArgs e)
        {
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            await _viewModel.IniciarCheckout();
        }
    }
}
