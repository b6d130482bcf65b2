/*
 * Asynchronous initialization hook for a view, taking no arguments and returning no result.
 */
using System.Threading.Tasks;

namespace SeguroApp.Infrastructure.Interfaces
{
    public interface IInitializeView
    {
        Task Initialize();
    }
}
