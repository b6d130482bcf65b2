/*
 * Single validation method that reports its outcome as a bool.
 */
namespace SeguroApp.Infrastructure.Interfaces
{
    public interface IValidate
    {
        bool Validate();
    }
}
