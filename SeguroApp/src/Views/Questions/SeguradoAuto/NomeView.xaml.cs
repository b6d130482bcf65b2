/*
 * Collects the insured party's name as one step of the auto form, sharing
 * FormularioAutoPageViewModel with the other steps. On entry it enables progress only if the name
 * already in the view model passes ValaNome.IsValid, words the question for a company when IsCnpj
 * is set, focuses the entry and logs an analytics event. On exit it drops focus, logs again and
 * passes the final name to the user-tracking service. Tapping the label area refocuses the entry,
 * and a help button opens a modal explaining why the name is needed.
 */
using System;
using System.Threading.Tasks;
using PerfilApi.Domain.Validator;
using SeguroApp.DependencyServices;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.SeguradoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NomeView : ContentView, IInitializeView, IFinishedView
    {
        readonly FormularioAutoPageViewModel _viewModel;
        public NomeView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            var name = _viewModel.SeguradoViewModel.Nome;
            // This check runs only once, on entry. A name kept from an earlier visit to this step
            // enables progress at once, while an empty or invalid one leaves it disabled.
            _viewModel.SeguradoViewModel.IsEnabled = ValidaNome.IsValid(name);

            // The label holds only the sentence ending, so this picks the company or the person
            // form of the same question.
            if (_viewModel.SeguradoViewModel.IsCnpj)
                lblText.Text = " da empresa?";
            else
                lblText.Text = " do segurado?";
            txtNome.Focus();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo Nome Segurado", new System.Collections.Generic.Dictionary<string, string>
            {
                {"Tela", "NomeView"},{"Evento", "Initialize"}
            });
            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            txtNome.Unfocus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo Nome Segurado", new System.Collections.Generic.Dictionary<string, string>
            {
                {"Tela", "NomeView"}, {"Evento", "OnFinished"}
            });

            // The identity is set to whatever Nome holds when the step is left, after the exit
            // event has been logged.
            DependencyService.Get<ITrackingUser>().SetUserIdentity(_viewModel.SeguradoViewModel.Nome);
            return Task.CompletedTask;
        }

        void SetFocusOnTapped(object sender, EventArgs e)
        {
            // This guard skips the Focus call when the entry is already focused, such as on a
            // repeated tap.
            if (!txtNome.IsFocused)
                txtNome.Focus();
        }

        /// <summary>
        /// This is an async void event handler, so the modal push is awaited here without the
        /// caller waiting for it.
        /// </summary>
        private async void OpenGenericModal(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage
            ("Porque preciso preencher esse dado e como ele será usado?", 
                "Esse dado é necessário para que a seguradora nos retorne com a precificação adequada as informações prestadas e para que possamos nos comunicar com você, lhe enviando os orçamentos, propostas, documentações pertinentes a suas solicitações, bem como, lhe ajudar com eventuais dúvidas."));
        }
    }
}
