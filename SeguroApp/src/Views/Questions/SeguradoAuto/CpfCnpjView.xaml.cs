/*
 * Handles the insured's CPF or CNPJ question, where a switch chooses between a person and a
 * company, and that choice drives validation, the question flow and the options loaded afterward.
 * Initialize and Validate both pick ValidaCNPJ or ValidaCPF from IsCnpj, so the enabled flag and
 * the validation result agree. ChangeStep returns a map of step view types to flags that depends
 * on IsCnpj and SomenteSeguradoUsaVeiculo. OnFinished loads the option lists for the following
 * questions. The toggle handler clears the typed value whenever the document type changes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PerfilApi.Domain.Validator;
using SeguroApp.Views.Questions.CondutorPrincipal;
using SeguroApp.Views.Questions.Seguro;

namespace SeguroApp.Views.Questions.SeguradoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CpfCnpjView : ContentView, IValidate, IInitializeView, IChangeStep, IFinishedView
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public CpfCnpjView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
        }

        /// <summary>
        /// Builds a new map on each call. For a company it first fills the PJ fields automatically,
        /// then lists 13 entries: 3 false for EstadoCivilView, GeneroView and
        /// SeguradoEhCondutorPrincipalView, and 10 true for the driver-related views. For a person
        /// the map has 2 entries when only the insured uses the vehicle and 4 otherwise, all true.
        /// Dictionary.Add throws on a repeated key, so each branch must list a type only once.
        /// </summary>
        public IDictionary<System.Type, bool> ChangeStep()
        {
            var retorno = new Dictionary<System.Type, bool>();

            if (_viewModel.SeguradoViewModel.IsCnpj)
            {
                _viewModel.PreencheCamposAutomaticosPJ();
                retorno.Add(typeof(EstadoCivilView), false);
                retorno.Add(typeof(GeneroView), false);
                retorno.Add(typeof(SeguradoEhCondutorPrincipalView), false);
                retorno.Add(typeof(RelacaoSeguradoView), true);
                retorno.Add(typeof(NomeCondutorView), true);
                retorno.Add(typeof(CpfView), true);
                retorno.Add(typeof(GeneroCondutorView), true);
                retorno.Add(typeof(DataNascimentoView), true);
                retorno.Add(typeof(DataNascimentoCondutorView), true);
                retorno.Add(typeof(EstadoCivilCondutorView), true);
                retorno.Add(typeof(TempoHabilitacaoCondutorView), true);
                retorno.Add(typeof(UsadoResidentesView), true);
                retorno.Add(typeof(FaixaEtariaDepententesView), true);
            }
            else
            {
                if (_viewModel.SomenteSeguradoUsaVeiculo)
                {
                    retorno.Add(typeof(EstadoCivilView), true);
                    retorno.Add(typeof(GeneroView), true);
                }
                else
                {
                    retorno.Add(typeof(EstadoCivilView), true);
                    retorno.Add(typeof(GeneroView), true);
                    retorno.Add(typeof(SeguradoEhCondutorPrincipalView), true);
                    retorno.Add(typeof(RelacaoSeguradoView), true);
                }

            }

            return retorno;

        }

        public async Task Initialize()
        {
            var cpfCnpj = _viewModel.SeguradoViewModel.CpfCnpj;
            if (_viewModel.SeguradoViewModel.IsCnpj)
                _viewModel.SeguradoViewModel.IsEnabled = ValidaCNPJ.IsCnpj(cpfCnpj);
            else
                _viewModel.SeguradoViewModel.IsEnabled = ValidaCPF.IsCpf(cpfCnpj);

            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo CpfCnpj Segurado",
                new Dictionary<string, string> { { "Tela", "CpfCnpjView" }, { "Evento", "Initialize" } });

            txtCPFCNPJ.Focus();
            await Task.CompletedTask;
        }

        public async Task OnFinished()
        {
            txtCPFCNPJ.Unfocus();

            // The three loads run concurrently, and the exit event is logged only after all of
            // them complete; if any fails, WhenAll rethrows and the log call is skipped. The
            // relation options are requested with the current IsCnpj, so they follow the switch's
            // final state.
            await Task.WhenAll(new List<Task>
            {
                _viewModel.SeguradoViewModel.GetOpcoesEstadoCivil(),
                _viewModel.SeguradoViewModel.GetOpcoesGenero(),
                _viewModel.CondutorPrincipalViewModel.GetOpcoesRelacaoSegurado(_viewModel.SeguradoViewModel.IsCnpj)
            });

            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo CpfCnpj Segurado",
                new Dictionary<string, string> { { "Tela", "CpfCnpjView" }, { "Evento", "OnFinished" }, { "EhCnpj", _viewModel?.SeguradoViewModel?.IsCnpj.ToString() } });
        }

        public bool Validate()
        {
            if (_viewModel.SeguradoViewModel.IsCnpj)
                return ValidaCNPJ.IsCnpj(_viewModel.SeguradoViewModel.CpfCnpj);
            else
                return ValidaCPF.IsCpf(_viewModel.SeguradoViewModel.CpfCnpj);
        }

        private void CustomSwitch_OnToggleChange(object sender, bool e)
        {
            // Clearing the text first keeps a number typed for one document type from being
            // checked against the other validator.
            txtCPFCNPJ.Text = string.Empty;
            // The new state is read from the sender, which must be a CustomSwitch; any other
            // sender type makes this cast throw.
            _viewModel.SeguradoViewModel.IsCnpj = ((SeguroApp.Infrastructure.Controls.CustomSwitch)sender).IsToggled;
            if (!txtCPFCNPJ.IsFocused)
                txtCPFCNPJ.Focus();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Mudou Cpf/Cnpj Segurado",
                new Dictionary<string, string> { { "Tela", "CpfCnpjView" }, { "Evento", "CustomSwitch_OnToggleChange" },
                    { "EhCnpj", _viewModel?.SeguradoViewModel?.IsCnpj.ToString() } });
        }

        private void SetFocusOnTapped(object sender, System.EventArgs e)
        {
            if (!txtCPFCNPJ.IsFocused)
                txtCPFCNPJ.Focus();
        }

        private async void OpenGenericModal(object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", "Esse dado é necessário para que a seguradora nos retorne com a precificação adequada as informações prestadas e para que possamos nos comunicar com você, lhe enviando os orçamentos, propostas, documentações pertinentes a suas solicitações, bem como, lhe ajudar com eventuais dúvidas."));
        }
    }
}
