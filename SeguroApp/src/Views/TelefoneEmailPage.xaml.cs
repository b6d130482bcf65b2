/*
 * Code-behind for a modal page that loads its XAML layout and closes itself when its close control
 * is tapped.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using SeguroApp.Models;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TelefoneEmailPage : ContentPage
    {

        public TelefoneEmailPage()
        {
            InitializeComponent();
        }

        async void CloseModal_Tapped(object sender, EventArgs e)
        {
            // PopModalAsync removes the top modal page, so this expects the page to have been
            // opened with PushModalAsync.
            await Navigation.PopModalAsync();
        }

        private async void Telefone_Checked(object sender, EventArgs e)
        {
        }

        private async void Email_Checked(object sender, EventArgs e)
        {
        }
    }
}
