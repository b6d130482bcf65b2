/*
 * Asynchronous hook that a view runs when it finishes, returning no value.
 */
using System.Threading.Tasks;

namespace SeguroApp.Infrastructure.Interfaces
{
    public interface IFinishedView
    {
        Task OnFinished();
    }
}
