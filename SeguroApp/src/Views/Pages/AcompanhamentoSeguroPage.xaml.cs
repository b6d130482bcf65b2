/*
 * Shows the tracking screen for one insurance profile, bound to a view model built from the
 * profile id and key. Each time the page appears it refreshes the profile status, and the tap
 * handlers use that status's flags to decide whether to open the proposal or policy or start
 * signing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SeguroApp.ViewModels;

namespace SeguroApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcompanhamentoSeguroPage : ContentPage
    {
        private AcompanhamentoSeguroViewModel _viewModel;

        public AcompanhamentoSeguroPage(long perfilId, Guid chave)
        {
            InitializeComponent();
            BindingContext = _viewModel = new AcompanhamentoSeguroViewModel(perfilId, chave);
        }

        protected override async void OnAppearing()
        {
            // Awaited before base.OnAppearing, so the base call runs only after the status refresh
            // finishes.
            await _viewModel.AtualizaStatusPerfil();
            base.OnAppearing();
        }

        private async void Button_Proximo_Clicked(object sender, EventArgs e)
        {
            // Clears the whole navigation stack back to the first page.
            await Navigation.PopToRootAsync();
        }

        private async void VisualizarProposta_Tapped(object sender, EventArgs e)
        {
            // Taps are ignored until the transmission flag is set.
            if (_viewModel.TransmissaoOK)
                await _viewModel.VisualizarProposta();
        }

        private async void VisualizarApolice_Tapped(object sender, EventArgs e)
        {
            if (_viewModel.ApoliceOK)
                await _viewModel.VisualizarApolice();
        }

        private async void AssinarProposta_Tapped(object sender, EventArgs e)
        {
            // Signing starts only while the signature flag is false, so a signed proposal isn't
            // signed again.
            if (!_viewModel.AssinaturaOK)
                await _viewModel.AssinarProposta();
        }
    }
}
