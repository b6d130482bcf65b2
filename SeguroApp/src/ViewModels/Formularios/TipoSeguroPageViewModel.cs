/*
 * Moves forward from the insurance-type step to the auto form, using the vehicle type chosen on
 * the previous screen, or goes back one page. NextCommand runs GoToFormularioPage, and
 * PreviousCommand pops the current page.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using SeguroApp.Models;
using PerfilApi.Domain.Entities.Enums;
using SeguroApp.Views.Formularios;
using Xamarin.Forms;

namespace SeguroApp.ViewModels.Formularios
{
    public class TipoSeguroPageViewModel : BaseViewModel
    {
        private readonly INavigation navigation;

        private readonly TipoVeiculo tipoVeiculo;

        public FormularioAutoPage FormularioAutoPage;
        public ICommand NextCommand { get; set; }
        public ICommand PreviousCommand { get; set; }

        public TipoSeguroPageViewModel(INavigation navigation, TipoVeiculo tipoVeiculo)
        {
            this.navigation = navigation;
            this.tipoVeiculo = tipoVeiculo;

            NextCommand = new Command(async (tipoSeguro) => { await GoToFormularioPage(); });
            PreviousCommand = new Command(async () => { await GoToPreviousPage(); });
        }
        private async Task GoToFormularioPage()
        {
            // Taps that arrive while a push is in progress return at once, because IsBusy is
            // cleared only after the push finishes.
            if (IsBusy)
                return;

            IsBusy = true;
            await Task.Delay(100);

            // Only Carro leads to the form. For any other vehicle type the command just sets
            // IsBusy and then clears it.
            if (tipoVeiculo == TipoVeiculo.Carro)
            {
                await navigation.PushAsync(new FormularioAutoPage(new ConfiguracaoInicialPerfil
                {
                    TipoVeiculo = tipoVeiculo
                }));
            }

            IsBusy = false;
        }

        private async Task GoToPreviousPage()
        {
            await navigation.PopAsync();
        }
    }
}
