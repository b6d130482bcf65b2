/*
 * Backs the vehicle-type screen. Callers invoke GoToTipoSeguroPage with the chosen type and
 * optional taxi/Uber flags, which pushes the auto form seeded with them; VoltarCommand returns to
 * the navigation root.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using SeguroApp.Models;
using SeguroApp.Views.Formularios;
using PerfilApi.Domain.Entities.Enums;
using Xamarin.Forms;

namespace SeguroApp.ViewModels.Formularios
{
    public class TipoVeiculoPageViewModel : BaseViewModel
    {
        private readonly INavigation navigation;

        public ICommand VoltarCommand { get; set; }

        public TipoVeiculoPageViewModel(INavigation navigation)
        {
            this.navigation = navigation;

            VoltarCommand = new Command(async () => { await GoToMainPage(); });
        }

        private async Task GoToMainPage()
        {
            // Pops every page above the root, not only this one.
            await navigation.PopToRootAsync();
        }

        /// <summary>
        /// Both flags default to false, so a caller passing only the type gets a profile with
        /// neither set. Unlike the insurance-type step, every vehicle type is pushed here.
        /// </summary>
        public async Task GoToTipoSeguroPage(TipoVeiculo tipoVeiculo, bool isTaxi = false, bool isUber = false)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            await Task.Delay(100);

            await navigation.PushAsync(new FormularioAutoPage(new ConfiguracaoInicialPerfil
            {
                IsTaxi = isTaxi,
                IsUber = isUber,
                TipoVeiculo = tipoVeiculo
            }));

            IsBusy = false;
        }
    }
}
