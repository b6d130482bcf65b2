/*
 * Asynchronous data-loading hook, with no arguments and no result value.
 */
using System.Threading.Tasks;

namespace SeguroApp.Infrastructure.Interfaces
{
    public interface ILoadDataAsync
    {
        Task LoadAsync();
    }
}
