/*
 * Holds a quote for the onboarding steps screen. When its continue command fires, it pushes the
 * payment page onto the given navigation stack, passing that quote and the A variant of the test.
 */
using PerfilApi.Domain.Model;
using SeguroApp.Models;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SeguroApp.ViewModels.Onboarding
{
    public class EtapasSeguroPageViewModel:BaseViewModel
    {
        public ICommand ContinuarCommand { get; set; }

        INavigation _navigation { get; set; }
        Cotacao cotacao;

        public EtapasSeguroPageViewModel(Cotacao cotacao, INavigation navigation)
        {
            this.cotacao = cotacao;
            _navigation = navigation;
            ContinuarCommand = new Command(async () => await IniciarCheckout());
        }

        internal async Task IniciarCheckout()
        {
            await _navigation.PushAsync(new Views.Questions.Checkout.V2.FormaPagamentoPage(cotacao, TesteAB.VersionA));
        }
    }
}
