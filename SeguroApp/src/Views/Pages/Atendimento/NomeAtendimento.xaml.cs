/*
 * Collects the name step: it binds the shared AtendimentoViewModel, sets IsEnabled from Nome when
 * it appears, refocuses the entry on iOS, and on Próximo pushes CPFAtendimento with the same
 * model, placing it between the description and CPF pages.
 */
using SeguroApp.ViewModels.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Pages.Atendimento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NomeAtendimento : ContentPage
    {
        private AtendimentoViewModel _viewModel;
        public NomeAtendimento(AtendimentoViewModel viewModel)
        {
            InitializeComponent();
            this.BindingContext = _viewModel = viewModel;
            this.txtNome.Completed += TxtNome_Completed;
        }

        private void TxtNome_Completed(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() => {
                    this.txtNome.Focus();

                });
            }
        }

        protected override void OnAppearing()
        {
            // Recomputed on every appearance because IsEnabled lives on the model shared by all
            // these pages, so the value left by another page would otherwise carry over; any
            // non-empty Nome gives true, null or empty gives false.
            this._viewModel.IsEnabled = !string.IsNullOrEmpty(_viewModel.Nome);
            base.OnAppearing();

            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() => {
                    this.txtNome.Focus();

                });
            }
        }

        private async void Button_Proximo_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CPFAtendimento(_viewModel));
        }
    }
}
