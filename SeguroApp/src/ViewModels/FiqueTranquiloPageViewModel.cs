/*
 * Keeps the quote and navigation it is created with. ContinuarCommand pushes the contact page with
 * that same quote, so the quote is handed unchanged from one step of the flow to the next.
 */
using System;
using System.Windows.Input;
using PerfilApi.Domain.Model;
using SeguroApp.Models;
using SeguroApp.Views.Questions.Checkout;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
    public class FiqueTranquiloPageViewModel : BaseViewModel
    {
        public ICommand ContinuarCommand { get; set; }

        Cotacao cotacao;
        private INavigation _navigation { get; set; }

        public FiqueTranquiloPageViewModel(Cotacao cotacao, INavigation navigation)
        {
            this.cotacao = cotacao;
            _navigation = navigation;
            ContinuarCommand = new Command(async () => await IniciarCheckout());
        }

        private async System.Threading.Tasks.Task IniciarCheckout()
        {
            // The contact page's view model later forwards this quote to the payment-method page.
            await _navigation.PushAsync(new ContatoSeguroPage(cotacao));
        }
    }
}
