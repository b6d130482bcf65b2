/*
 * Drives the insured's email question. Initialize sets the view model's IsEnabled flag from
 * ValidaEmail.IsValidEmail on the stored email, words the label for a company or a person, focuses
 * the entry and logs entry. OnFinished drops focus and logs exit. Two tap handlers open help
 * modals: one explains why the email is required and the other describes how it will be used. The
 * view model passed to the constructor is both the binding context and the source of the values
 * read.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PerfilApi.Domain.Validator;
using SeguroApp.Services.Interfaces;

namespace SeguroApp.Views.Questions.SeguradoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmailView : ContentView, IInitializeView, IFinishedView
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public EmailView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;

        }

        public async Task Initialize()
        {
            var email = _viewModel.SeguradoViewModel.Email;
            // Recomputed on each Initialize, so an email already held in the view model that
            // passes the check sets the flag true before any typing.
            _viewModel.SeguradoViewModel.IsEnabled = ValidaEmail.IsValidEmail(email);
            if (_viewModel.SeguradoViewModel.IsCnpj)
                lblText.Text = " da empresa?";
            else
                lblText.Text = " do segurado?";
            txtEmail.Focus();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo Email Segurado",
                            new Dictionary<string, string> { { "Tela", "EmailView" }, { "Evento", "Initialize" } });
        }

        public Task OnFinished()
        {
            this.txtEmail.Unfocus();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo Email Segurado",
                            new Dictionary<string, string> { { "Tela", "EmailView" }, { "Evento", "OnFinished" } });

            return Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, System.EventArgs e)
        {
            // Focus is requested only when the field does not already have it.
            if (!this.txtEmail.IsFocused)
                this.txtEmail.Focus();
        }


        private async void OpenHelpModal(object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage("Por que tenho que informar o E-mail?", "O E-mail é um campo obrigatório solicitado por todas as seguradoras, sem informar esse campo infelizmente não conseguiremos calcular o seu seguro."));
        }

        /// <summary>
        /// Same modal page type as the help handler, with different title and body text; like that
        /// handler it is async void, so failures of the push reach no caller.
        /// </summary>
        private async void OpenLGPDModal(object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage("Como o Vexor irá usar o seu E-mail?", "Usaremos o seu E-mail único e exclusivamente para seu relacionamento conosco, sendo os principais:\r\n \r\n* Confirmação dos dados de Cotação;\r\n* Término de Cotação;\r\n* Envio de Resultados;\r\n* Envio de Apólice;\r\n* Sinistros;\r\n* Lembrete de Renovação;\r\n \r\nSomente te enviaremos nossos E-mails de promoção se você aceitar os termos de condições."));
        }

    }
}
