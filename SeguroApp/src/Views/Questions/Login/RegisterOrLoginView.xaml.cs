/*
 * Opens the login flow and chooses which pages follow it. GetPages returns an ordered list of
 * Pagina entries, and the view model's IsLogin flag selects between two sequences.
 */
using System.Collections.Generic;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Models;
using SeguroApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterOrLoginView : ContentView, IGenerateForm
    {
        private readonly LoginViewModel _viewModel;
        public RegisterOrLoginView(LoginViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        /// <summary>
        /// Each list starts with this view and ends with SuccessAutentication. Its second Pagina
        /// argument counts up from 1 in list order.
        /// </summary>
        public IList<Pagina> GetPages()
        {
            // Registration has seven pages: name, phone and e-mail come before choosing and
            // running validation.
            if (!_viewModel.IsLogin)
            {
                return new List<Pagina>
                {
                    new Pagina(1, 1, typeof(RegisterOrLoginView)),
                    new Pagina(1, 2, typeof(NomeView)),
                    new Pagina(1, 3, typeof(CelularView)),
                    new Pagina(1, 4, typeof(EmailView)),
                    new Pagina(1, 5, typeof(TipoValidacaoView)),
                    new Pagina(1, 6, typeof(ValidacaoView)),
                    new Pagina(1, 7, typeof(SuccessAutentication))
                };
            }
            else
            {
                // Login has six pages and no name step. The validation-type choice comes right
                // after this view, ahead of phone and e-mail.
                return new List<Pagina>
                {
                    new Pagina(1, 1, typeof(RegisterOrLoginView)),
                    new Pagina(1, 2, typeof(TipoValidacaoView)),
                    new Pagina(1, 3, typeof(CelularView)),
                    new Pagina(1, 4, typeof(EmailView)),
                    new Pagina(1, 5, typeof(ValidacaoView)),
                    new Pagina(1, 6, typeof(SuccessAutentication))
                };
            }
        }
    }
}
