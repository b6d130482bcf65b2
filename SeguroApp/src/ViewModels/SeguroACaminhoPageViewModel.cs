/*
 * Keeps the quote it is created with and, on ContinuarCommand, pushes the FiqueTranquilo page with
 * that quote. From there the flow continues through the contact page to the payment-method page,
 * with the same quote handed along at each step.
 */
using System;
using System.Windows.Input;
using PerfilApi.Domain.Model;
using SeguroApp.Models;
using SeguroApp.Views.Questions.Checkout;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
    public class SeguroACaminhoPageViewModel : BaseViewModel
    {
        public ICommand ContinuarCommand { get; set; }

        Cotacao cotacao;
        private INavigation _navigation { get; set; }

        public SeguroACaminhoPageViewModel(Cotacao cotacao, INavigation navigation)
        {
            this.cotacao = cotacao;
            _navigation = navigation;
            ContinuarCommand = new Command(async () => await GoToFiqueTranquiloPage());
        }

        private async System.Threading.Tasks.Task GoToFiqueTranquiloPage()
        {
            // The pushed page receives this same Cotacao instance.
            await _navigation.PushAsync(new FiqueTranquiloPage(cotacao));
        }
    }
}
