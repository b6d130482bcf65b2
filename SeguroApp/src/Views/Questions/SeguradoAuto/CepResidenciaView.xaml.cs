/*
 * Drives the insured's residential postal code (CEP) question. Initialize sets the view model's
 * IsEnabled flag from whether the stored CEP passes ValidaCEP, chooses the label wording for a
 * company or a person, logs entry and focuses the entry field. OnFinished drops focus and logs
 * exit. The view model given to the constructor is both the binding context and the source of
 * every value read here, so bound edits and these checks see the same state. Both lifecycle
 * methods finish synchronously and return an already completed task.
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
    public partial class CepResidenciaView : ContentView, IInitializeView, IFinishedView
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public CepResidenciaView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
            
        }

        public Task Initialize()
        {
            var cep = _viewModel.SeguradoViewModel.CepResidencia;
            // The flag is recomputed on every Initialize, so a CEP already held in the view model
            // that passes ValidaCEP sets it true before the user types.
            _viewModel.SeguradoViewModel.IsEnabled = ValidaCEP.IsValid(cep);
            if (_viewModel.SeguradoViewModel.IsCnpj)
            {
                lblTxt.Text = "da empresa?";
            }
            else
            {
                lblTxt.Text = "residencial?";
            }

            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo CEP Residencial Segurado",
                new Dictionary<string, string> { { "Tela", "CepResidenciaView" }, { "Evento", "Initialize" } });

            txtCepResidencia.Focus();

            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            txtCepResidencia.Unfocus();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo CEP Residencial Segurado",
                new Dictionary<string, string> { { "Tela", "CepResidenciaView" }, { "Evento", "OnFinished" } });

            return Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, System.EventArgs e)
        {
            // Guarded so that a tap on a field that already has focus does not call Focus again.
            if (!txtCepResidencia.IsFocused)
                txtCepResidencia.Focus();
        }

        private async void OpenGenericModal(object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", "Esse dado é necessário para que a seguradora nos retorne com a precificação adequada as informações prestadas e para que possamos nos comunicar com você, lhe enviando os orçamentos, propostas, documentações pertinentes a suas solicitações, bem como, lhe ajudar com eventuais dúvidas."));
        }
    }
}
