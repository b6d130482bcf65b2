/*
 * Asynchronous hook for restoring a saved step, with no arguments and no result.
 */
using System.Threading.Tasks;

namespace SeguroApp.Infrastructure.Interfaces
{
    public interface IGetSavedStep
    {
        Task GetSavedStep();
    }
}
