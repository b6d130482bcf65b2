/*
 * Builds the card for one insurance quote, with the quote's view model as binding context. The
 * constructor stores the quote, then picks the insurer logo and the plan medal from it. It sizes
 * the grid to the page and fills the labels directly from the quote's text fields. It also splits
 * the price text into a cash part and an installment part.
 */
using System;
using SeguroApp.ViewModels.Formularios.Cards;
using PerfilApi.Domain.Entities.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PerfilApi.Domain.Model;

namespace SeguroApp.Views.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CotacaoView : ContentView
    {
        /// <summary>
        /// Quote kept for the two Initialize methods, which read it instead of taking a parameter.
        /// </summary>
        private readonly Cotacao cotacao;
        public CotacaoView(Cotacao cotacao)
        {
            InitializeComponent();
            BindingContext = new CotacaoViewModel(cotacao);
            // Must run before InitializeSeguradora and InitializeMedalha, since both read this
            // field.
            this.cotacao = cotacao;

            InitializeSeguradora();
            InitializeMedalha();

            // Width is the main page's current width minus 20, for example 400 gives 380.
            gridCotacao.WidthRequest = Application.Current.MainPage.Width - 20;

            // A franchise text containing "Reduzida" shows the reduced badge and drops the word
            // but keeps surrounding spaces, so "Reduzida 3.000" becomes " 3.000".
            if (cotacao.Franquia.Contains("Reduzida"))
            {
                franquiaReduzida.IsVisible = true;
                franquia.Text = cotacao.Franquia.Replace("Reduzida", "");
            }
            else
            {
                franquia.Text = cotacao.Franquia;
            }


            cobertura.Text = cotacao.Cobertura;
            danosMateriais.Text = cotacao.DanosMateriais;
            vidros.Text = cotacao.Vidros;
            carroReserva.Text = cotacao.CarroReserva;
            assistencia.Text = cotacao.Assistencia;
            var preco = GeneratePrice(cotacao.Preco);
            valorAVista.Text = preco.valorAVista;
            valorAPrazo.Text = preco.valorAPrazo;

        }

        /// <summary>
        /// Splits on single spaces, sends the first three tokens to the cash text and the rest to
        /// the installment text, and follows every token with a space. For example, "A B C D E"
        /// gives "A B C " and "D E ". With three or fewer tokens the installment text stays empty.
        /// Repeated spaces yield empty tokens that still count toward the three.
        /// </summary>
        private (string valorAVista, string valorAPrazo) GeneratePrice(string preco)
        {
            string valorAVista = "";
            string valorAPrazo = "";

            var precos = preco.Split(' ');
            for (int i = 0; i < precos.Length; i++)
            {
                if (i < 3)
                {
                    valorAVista += precos[i];
                    valorAVista += " ";
                }
                else
                {
                    valorAPrazo += precos[i];
                    valorAPrazo += " ";
                }
            }

            return (valorAVista, valorAPrazo);

        }

        /// <summary>
        /// Tiers not listed here leave the medal image source unchanged.
        /// </summary>
        private void InitializeMedalha()
        {
            switch (cotacao.TipoPlano)
            {
      
                case TipoPlano.Basico:
                    sourceMedalha.Source = "medalhaBronze";
                    break;

                case TipoPlano.Intermediario:
                    sourceMedalha.Source = "medalhaPrata";
                    break;

                case TipoPlano.Completo:
                    sourceMedalha.Source = "medalhaOuro";
                    break;

             }
      
        }

        /// <summary>
        /// Upper-cased substring tests run in this order and the first match wins, so a name
        /// containing both PORTO and SULA gets the Porto logo. A name matching none of them falls
        /// back to the "carro" image.
        /// </summary>
        private void InitializeSeguradora()
        {
            if (cotacao.Seguradora.ToUpper().Contains("AZUL"))
            {
                sourceSeguradora.Source = "azulLogo";
            }
            else if (cotacao.Seguradora.ToUpper().Contains("ALIRO"))
            {
                sourceSeguradora.Source = "aliroLogo";
            }
            else if (cotacao.Seguradora.ToUpper().Contains("BRADESCO"))
            {
                sourceSeguradora.Source = "bradescoLogo";
            }
            else if (cotacao.Seguradora.ToUpper().Contains("HDI"))
            {
                sourceSeguradora.Source = "hdiLogo";
            }
            else if (cotacao.Seguradora.ToUpper().Contains("LIBERTY"))
            {
                sourceSeguradora.Source= "libertyLogo";
            }
            else if (cotacao.Seguradora.ToUpper().Contains("MSIG"))
            {
                sourceSeguradora.Source= "msigLogo";
            }
            else if (cotacao.Seguradora.ToUpper().Contains("PORTO"))
            {
                sourceSeguradora.Source = "portoSeguroLogo";
            }
            else if (cotacao.Seguradora.ToUpper().Contains("SOMPO"))
            {
                sourceSeguradora.Source = "sompoLogo";
            }
            else if (cotacao.Seguradora.ToUpper().Contains("SULA"))
            {
                sourceSeguradora.Source = "sulAmericaLogo";
            }
            else if (cotacao.Seguradora.ToUpper().Contains("SUHAI"))
            {
                sourceSeguradora.Source = "suhaiLogo";
            }
            else if (cotacao.Seguradora.ToUpper().Contains("ZURICH"))
            {
                sourceSeguradora.Source = "zurichLogo"; 
            }
            else if (cotacao.Seguradora.ToUpper().Contains("ITURAN"))
            {
                sourceSeguradora.Source = "ituranLogo"; 
            }
            else {
                sourceSeguradora.Source = "carro";
            }
            
        }

    }

}
