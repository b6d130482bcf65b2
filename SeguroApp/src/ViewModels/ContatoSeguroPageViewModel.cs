/*
 * Backs the contact step of the purchase flow. Its only command pushes the version 2
 * payment-method page, passing along the quote received at construction and fixing that page to
 * the A variant of its A/B test.
 */
using System;
using System.Windows.Input;
using PerfilApi.Domain.Model;
using SeguroApp.Models;
using SeguroApp.Views.Questions.Checkout.V2;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
    public class ContatoSeguroPageViewModel : BaseViewModel
    {
        public ICommand ContinuarCommand { get; set; }

        Cotacao cotacao;
        private INavigation _navigation { get; set; }

        public ContatoSeguroPageViewModel(Cotacao cotacao, INavigation navigation)
        {
            this.cotacao = cotacao;
            _navigation = navigation;
            ContinuarCommand = new Command(async () => await IniciarCheckout());
        }

        private async System.Threading.Tasks.Task IniciarCheckout()
        {
            // PushAsync keeps this page on the stack, so going back returns here.
            await _navigation.PushAsync(new FormaPagamentoPage(cotacao, TesteAB.VersionA));
        }
    }
}
