/*
 * Shows the details of one insurer quote and lets the user close it. The insurer name is copied
 * into Seguradora at construction, and everything else is read through Cotacao. VoltarCommand
 * chooses a modal pop or a stack pop by checking whether this view model backs the first page of
 * the navigation stack.
 */
using System;
using System.Linq;
using System.Windows.Input;
using PerfilApi.Domain.Model;

using SeguroApp.Models;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
    public class ResultadoCotacaoDetailPageViewModel : BaseViewModel
    {
        public ICommand VoltarCommand { get; set; }
        public string Seguradora { get; set; }
        public Cotacao Cotacao { get; set; }

        /// <summary>
        /// Computed on every read. It is true only when the quote offers at least one installment
        /// with interest.
        /// </summary>
        public bool ParcelaComJurosIsVisible { get { return Cotacao.NumeroParcelaComJuros > 0; } }

        public ResultadoCotacaoDetailPageViewModel(INavigation navigation, Cotacao cotacao)
        {
            Navigation = navigation;
            Seguradora = cotacao.Seguradora;
            Cotacao = cotacao;
            VoltarCommand = new Command(async () => await Voltar());
        }

        private async System.Threading.Tasks.Task Voltar()
        {
            // The page is opened modally as the root of its NavigationPage (flash offer) or pushed
            // on the stack (standard card).
            if (Navigation.NavigationStack.FirstOrDefault()?.BindingContext == this)
                await Navigation.PopModalAsync(true);
            else
                await Navigation.PopAsync(true);
        }
    }
}
