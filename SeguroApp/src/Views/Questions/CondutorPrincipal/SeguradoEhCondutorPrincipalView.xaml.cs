/*
 * A form step that asks whether the main driver is the insured person or someone else, and adjusts
 * the following driver questions to match. The switch handler writes the answer into the shared
 * form view model. ChangeStep later reads that answer, then either copies the insured's data into
 * the driver or clears the driver data. It returns a flag for each of the seven driver question
 * views. LoadAsync logs an analytics event and loads the relationship options.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Collections.Generic;
using SeguroApp.Infrastructure.Controls;

namespace SeguroApp.Views.Questions.CondutorPrincipal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SeguradoEhCondutorPrincipalView : ContentView, IChangeStep, ILoadDataAsync
    {
        /// <summary>
        /// Shared form view model, also used as the binding context, so the switch and the later
        /// steps see the same state.
        /// </summary>
        private FormularioAutoPageViewModel viewModel;

        public SeguradoEhCondutorPrincipalView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = this.viewModel = viewModel;
        }

        public IDictionary<System.Type, bool> ChangeStep()
        {
            Dictionary<System.Type, bool> steps = new Dictionary<System.Type, bool>();
            // Both branches add the same seven view types, so callers always get the same keys.
            // Only the flag differs: false when the insured is the driver, true when the driver is
            // someone else.
            if (!viewModel.SeguradoViewModel.CondutorPrincipalEhOutraPessoa)
            {
                viewModel.ClonarSeguradoCondutorPrincipal();

                steps.Add(typeof(RelacaoSeguradoView), false);
                steps.Add(typeof(NomeCondutorView), false);
                steps.Add(typeof(CpfView), false);
                steps.Add(typeof(GeneroCondutorView), false);
                steps.Add(typeof(DataNascimentoCondutorView), false);
                steps.Add(typeof(EstadoCivilCondutorView), false);
                steps.Add(typeof(TempoHabilitacaoCondutorView), false);
            }
            else
            {
                viewModel.LimparDadosCondutorPrincipal();

                steps.Add(typeof(RelacaoSeguradoView), true);
                steps.Add(typeof(NomeCondutorView), true);
                steps.Add(typeof(CpfView), true);
                steps.Add(typeof(GeneroCondutorView), true);
                steps.Add(typeof(DataNascimentoCondutorView), true);
                steps.Add(typeof(EstadoCivilCondutorView), true);
                steps.Add(typeof(TempoHabilitacaoCondutorView), true);
            }
            return steps;
        }

        public async Task LoadAsync()
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo RelacaoSegurado", new Dictionary<string, string>
            {
                {"Tela", "SeguradoEhCondutorPrincipalView"},
                {"Evento", "LoadAsync"},
            });

            // The relationship options requested depend on whether the insured is identified by
            // CNPJ.
            await viewModel.CondutorPrincipalViewModel.GetOpcoesRelacaoSegurado(viewModel.SeguradoViewModel.IsCnpj);
        }

        void CustomSwitch_OnToggleChange(object sender, bool e)
        {
            // The flag is set before the event is tracked, so the logged Value is the new switch
            // state.
            viewModel.SeguradoViewModel.CondutorPrincipalEhOutraPessoa = ((CustomSwitch)sender).IsToggled;

            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou no Switch de CondutorPrincipalEhOutraPessoa", new Dictionary<string, string>
            {
                {"Tela", "SeguradoEhCondutorPrincipalView"},
                {"Evento", "CustomSwitch_OnToggleChange"},
                {"Value", $"{viewModel.SeguradoViewModel.CondutorPrincipalEhOutraPessoa}"},
            });
        }
    }
}
