/*
 * A help modal bound to a HelpModalPageViewModel built with only its Navigation. Tapping the
 * terms-of-use link pushes a WebViewPage for the portal's terms page as a further modal.
 */
using SeguroApp.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpAssistenciaModalPage : ContentPage
    {
        public HelpAssistenciaModalPage()
        {
            InitializeComponent();
            this.BindingContext = new HelpModalPageViewModel(Navigation);
        }

        private async void OpenTermosUso_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://portal.example/Home/TermosDeUso"));
        }
    }
}
