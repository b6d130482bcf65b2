/*
 * Last of the attendance pages shown: it sets IsEnabled from Celular on appearance, and on Próximo
 * sends the request through EnviarAtendimento, closes the modal page and then confirms with an
 * alert; failures go to IErrorService and leave the user on this page.
 */
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Pages.Atendimento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TelefoneAtendimento : ContentPage
    {
        private AtendimentoViewModel _viewModel;
        public TelefoneAtendimento(AtendimentoViewModel viewModel)
        {
            InitializeComponent();
            this.BindingContext = _viewModel = viewModel;
            this.txtTelefone.Completed += TxtTelefone_Completed;
        }

        private void TxtTelefone_Completed(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() => {
                    this.txtTelefone.Focus();

                });
            }
        }

        protected override void OnAppearing()
        {
            this._viewModel.IsEnabled = !string.IsNullOrEmpty(_viewModel.Celular);
            base.OnAppearing();

            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() => {
                    this.txtTelefone.Focus();

                });
            }
        }

        private async void Button_Proximo_Clicked(object sender, EventArgs e)
        {
            // Records that EnviarAtendimento completed; it is set before PopModalAsync, so the
            // success alert still shows if closing the modal throws.
            var enviado = false;
            try
            {
                // Cleared in finally whether the send succeeds or fails.
                _viewModel.IsBusy = true;
                await _viewModel.EnviarAtendimento();
                enviado = true;
                await Navigation.PopModalAsync();
            }
            catch (Exception erro)
            {
                // The exception is only tracked; no message is shown and enviado stays false, so
                // no alert appears.
                DependencyService.Get<IErrorService>().TrackError(erro, null);
            }
            finally
            {
                _viewModel.IsBusy = false;
                if (enviado)
                    await Application.Current.MainPage.DisplayAlert("Atendimento", "Atendimento Aberto com Sucesso, em breve entraremos em contato.", "Ok");
            }
        }
    }
}
