/*
 * Presents the step of the auto-insurance form that asks whether the vehicle is used to go to
 * college, bound to the shared form view model. LoadAsync fills the option lists for this question
 * and for the following garage-at-study question, then logs analytics. A tap marks only the tapped
 * option as selected and advances the form, even if the selection code throws. ChangeStep is then
 * read by the form to decide whether GaragemEstudoView is shown.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UtilizaIrFaculdadeView : ContentView, ILoadDataAsync, IChangeStep
    {
        private readonly FormularioAutoPageViewModel _viewModel;
        public UtilizaIrFaculdadeView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            // The same view model instance serves as binding source and as the state read by
            // ChangeStep.
            BindingContext = this._viewModel = viewModel;
        }

        public IDictionary<Type, bool> ChangeStep()
        {
            var etapa = new Dictionary<Type, bool>();
            // A null answer falls to the else branch, so the garage step stays enabled; only the
            // key "nao" disables it and records no college use.
            if (_viewModel.SeguroViewModel.UsadoIrParaFaculdade?.Key == "nao")
            {
                _viewModel.MarcarSemUsoFaculdade();
                etapa.Add(typeof(GaragemEstudoView), false);
            }
            else
            {
                etapa.Add(typeof(GaragemEstudoView), true);
            }

            return etapa;
        }

        public async Task LoadAsync()
        {
            await _viewModel.SeguroViewModel.GetOpcoesUsadoFaculdade();
            await _viewModel.SeguroViewModel.GetOpcoesGaragemEstudo();
            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Carregou as Opções do Campo UsadoFaculdado", new Dictionary<string, string> { { "Tela", "UtilizaIrFaculdadeView" }, { "Evento", nameof(LoadAsync) } });
            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Carregou as Opções do Campo GaragemEstudo", new Dictionary<string, string> { { "Tela", "UtilizaIrFaculdadeView" }, { "Evento", nameof(LoadAsync) } });
        }

        /// <summary>
        /// Taps are ignored, with no step change, while the bound answer is still null or another
        /// tap is being handled.
        /// </summary>
        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Check for an Item Selected and if the ViewModel not in Execution
            if (_viewModel.SeguroViewModel.UsadoIrParaFaculdade == null || _viewModel.SeguroViewModel.IsBusy)
                return;
            try
            {
                _viewModel.SeguroViewModel.IsBusy = true;
                // ToList forces the deferred Select to run, clearing every option's flag before
                // the tapped one is set.
                _viewModel.SeguroViewModel.OpcoesUsadoIrParaFaculdade.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();
                // A non-ChaveValorViewModel item throws here and is logged by the catch.
                var item = (ChaveValorViewModel)e.Item;
                if (item != null)
                    item.IsSelected = true;
                DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Selecionou a UsadoIrParaFaculdade",
                    new Dictionary<string, string>
                    {
                        {"Tela", "UtilizaIrFaculdadeView" },
                        {"Evento", nameof(ItemsListView_ItemTapped) },
                        {"OpcaoEscolhida" , $"{item?.Key}-{item?.Value}-{item?.Descricao}" }
                    });
            }
            catch (Exception ex)
            {
                DependencyService.Get<Services.Interfaces.IErrorService>().TrackError(ex, "Erro Selecionando UsadoIrParaFaculdade");
            }
            finally
            {
                _viewModel.SeguroViewModel.IsBusy = false;
                // Runs after IsBusy is reset, so the next step starts with the view model idle.
                await _viewModel.NextStep();
            }

        }
    }
}
