/*
 * Holds one step of the attendance flow: it binds the AtendimentoViewModel it is handed,
 * recomputes that model's IsEnabled from CpfCnpj whenever it appears, and on Próximo pushes
 * TelefoneAtendimento with the same instance so entered data carries forward.
 */
using SeguroApp.ViewModels.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Pages.Atendimento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CPFAtendimento : ContentPage
    {
        private AtendimentoViewModel _viewModel;
        public CPFAtendimento(AtendimentoViewModel viewModel)
        {
            InitializeComponent();
            // The field and BindingContext share one instance, and that instance, not a copy, is
            // the one handed to the next page.
            this.BindingContext = _viewModel = viewModel;
            this.txtCPF.Completed += TxtCPF_Completed;
        }

        private void TxtCPF_Completed(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() => {
                    this.txtCPF.Focus();

                });
            }
        }

        protected override void OnAppearing()
        {
            // A null or empty CpfCnpj gives false; a value kept from an earlier visit to this page
            // gives true.
            this._viewModel.IsEnabled = !string.IsNullOrEmpty(_viewModel.CpfCnpj);
            base.OnAppearing();

            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() => {
                    this.txtCPF.Focus();

                });
            }
        }

        private async void Button_Proximo_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new TelefoneAtendimento(_viewModel));
        }
    }
}
