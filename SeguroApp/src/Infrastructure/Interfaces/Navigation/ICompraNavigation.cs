/*
 * Starts checkout asynchronously for a given Cotacao, using the caller's Xamarin.Forms
 * INavigation.
 */
using System.Threading.Tasks;

using PerfilApi.Domain.Model;

using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Interfaces.Navigation
{
    public interface ICompraNavigation
    {
        Task InicializarCheckout(INavigation navigation, Cotacao cotacao);
    }
}
