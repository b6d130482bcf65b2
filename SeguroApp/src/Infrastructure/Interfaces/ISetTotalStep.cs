/*
 * Hook for setting a step total; it takes no arguments and returns nothing.
 */
namespace SeguroApp.Infrastructure.Interfaces
{
    public interface ISetTotalStep
    {
        void SetTotal();
    }
}
