/*
 * Drives the insured's birth date question, which becomes a founding date question when the
 * insured is a company. Initialize sets the view model's IsEnabled flag from whether the stored
 * DataNascimento passes ValidaData.IsDate, switches the label text on IsCnpj, focuses the date
 * entry and logs entry. OnFinished drops focus and logs exit. The view model passed to the
 * constructor is both the binding context and the only state read here.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PerfilApi.Domain.Validator;

namespace SeguroApp.Views.Questions.SeguradoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataNascimentoView : ContentView, IInitializeView, IFinishedView
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public DataNascimentoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;

        }

        public async Task Initialize()
        {
            var dataNascimento = _viewModel.SeguradoViewModel.DataNascimento;
            // The flag is recomputed each time the question is initialized, so an existing valid
            // date enables it without new input.
            _viewModel.SeguradoViewModel.IsEnabled = ValidaData.IsDate(dataNascimento);

            // The same DataNascimento value serves both cases; only the label wording depends on
            // IsCnpj.
            if (_viewModel.SeguradoViewModel.IsCnpj)
            {
                lbltext.Text = "Data de Fundação da empresa?";
            }
            else
            {
                lbltext.Text = "Data de Nascimento?";
            }

            txtDataNascimento.Focus();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo DataNascimento Segurado",
                            new Dictionary<string, string> { { "Tela", "DataNascimentoView" }, { "Evento", "Initialize" } });

            await Task.CompletedTask;
        }

        public Task OnFinished()
        {
            txtDataNascimento.Unfocus();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo DataNascimento Segurado",
                            new Dictionary<string, string> { { "Tela", "DataNascimentoView" }, { "Evento", "OnFinished" } });

            return Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, System.EventArgs e)
        {
            if (!txtDataNascimento.IsFocused)
                txtDataNascimento.Focus();
        }



        /// <summary>
        /// Declared async void because it is an event handler, so an exception from the modal push
        /// is not returned to any caller.
        /// </summary>
        private async void OpenGenericModal(object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", "Esse dado é necessário para que a seguradora nos retorne com a precificação adequada as informações prestadas e para que possamos nos comunicar com você, lhe enviando os orçamentos, propostas, documentações pertinentes a suas solicitações, bem como, lhe ajudar com eventuais dúvidas."));
        }
    }
}
