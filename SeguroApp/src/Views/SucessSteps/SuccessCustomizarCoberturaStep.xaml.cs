/*
 * Saves the customized coverage calculation through the view model when this success step is
 * initialized. If online quoting is on, it then connects to the quotation hub; otherwise it shows
 * a "quote received" message and swaps the progress animation for the quotation one. Errors go to
 * the error service.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.SucessSteps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuccessCustomizarCoberturaStep : ContentView, IPageWithoutContent, IInitializeView, IRemoveToolbar
    {
        private readonly CoberturaCustomizadaPageViewModel _viewModel;

        public SuccessCustomizarCoberturaStep(CoberturaCustomizadaPageViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
        }

        public async System.Threading.Tasks.Task Initialize()
        {
            try
            {

                // The busy and in-progress flags are set before the first await, so the step shows
                // progress while the save runs.
                _viewModel.IsBusy = true;
                _viewModel.CotacaoEmAndamento = true;
                _viewModel.MessageStatusCotacao = "Salvando sua customização.";
                // This check runs before the save, but its result only picks a branch after the
                // save finishes.
                var cotacaoOnLineligada = await _viewModel.CheckCotacaoOnLine();
                await _viewModel.SalvarCalculoCustomizado();

                if (cotacaoOnLineligada)
                {
                    await _viewModel.ConectarHubCotacao();
                }
                else
                {
                    lblTextoPrincipal.Text = "Recebemos sua cotação!" + System.Environment.NewLine + " Muito em breve te enviaremos o resultado, geralmente demora 5 minutos!";
                    animacaoAndamento.IsVisible = false;
                    animacaoCotacao.IsVisible = true;
                }


            }
            catch (System.Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Salvando o Customizar Cobertura");
            }
            finally
            {
                // This runs on success and after a caught failure alike, so IsEnabledOK always
                // ends up true.
                _viewModel.IsEnabledOK = true;
            }
        }
    }
}
