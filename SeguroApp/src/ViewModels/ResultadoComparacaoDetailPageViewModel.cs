/*
 * Backs a modal page that compares several quote results. The list is wrapped in a
 * TrulyObservableCollection for binding. ComprarCommand receives the chosen result as its command
 * parameter and hands checkout to the ICompraNavigation service together with this page's
 * navigation, while VoltarCommand closes the modal.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using SeguroApp.Infrastructure.Extensions;
using SeguroApp.Infrastructure.Interfaces.Navigation;
using SeguroApp.Models;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
    public class ResultadoComparacaoDetailPageViewModel : BaseViewModel
    {
        public ICommand VoltarCommand { get; set; }
        public ICommand ComprarCommand { get; set; }
        public TrulyObservableCollection<CotacaoResultado> Cotacoes { get; set; }

        public ResultadoComparacaoDetailPageViewModel(INavigation navigation, IList<CotacaoResultado> cotacoes)
        {
            Navigation = navigation;
            Cotacoes = new TrulyObservableCollection<CotacaoResultado>(cotacoes);
            VoltarCommand = new Command(async () => await Voltar());
            // Because this is the generic Command, the bound CommandParameter must be a
            // CotacaoResultado.
            ComprarCommand = new Command<CotacaoResultado>(async (cotacao) => await Comprar(cotacao));
        }

        private async System.Threading.Tasks.Task Comprar(CotacaoResultado cotacao)
        {
            await DependencyService.Get<ICompraNavigation>().InicializarCheckout(Navigation, cotacao);
        }

        private async System.Threading.Tasks.Task Voltar()
        {
            // Pops the modal with animation, which returns to whatever opened the comparison.
            await Navigation.PopModalAsync(true);
        }
    }
}
