/*
 * Success step view for the auto form: Initialize records a tracking event, then awaits saving the
 * vehicle data through the view model passed to the constructor.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.SucessSteps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuccessVeiculoAutoStep : ContentView, IPageWithoutContent, IInitializeView
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public SuccessVeiculoAutoStep(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            _viewModel = viewModel;
        }

        public async Task Initialize()
        {
            // Sent before the save is awaited, so the event is recorded even if SaveVeiculo
            // throws.
            DependencyService.Get<IEventTracker>().SendEvent("preencheu_dados_veiculo");
            await _viewModel.SaveVeiculo();
        }
    }
}
