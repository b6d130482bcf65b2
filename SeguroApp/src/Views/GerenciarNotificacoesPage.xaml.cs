/*
 * A modal page whose only code-behind logic is closing itself: the close tap pops it off the modal
 * navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GerenciarNotificacoesPage : ContentPage
    {
        public GerenciarNotificacoesPage()
        {
		  InitializeComponent();
        }  

        private async void CloseModal_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
