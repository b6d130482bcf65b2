/*
 * A help modal whose view model receives Navigation, the title and the description text. Tapping
 * the terms-of-use link opens the terms page in a WebViewPage pushed on top of it.
 */
using SeguroApp.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpModalPage : ContentPage
    {
        public HelpModalPage(string title, string description)
        {
            InitializeComponent();
            this.BindingContext = new HelpModalPageViewModel(Navigation, title, description);
        }

        private async void OpenTermosUso_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://portal.example/Home/TermosDeUso"));
        }
    }
}
