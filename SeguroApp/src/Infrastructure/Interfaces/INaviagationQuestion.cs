/*
 * Read-only flags telling whether a question allows going back and whether it shows a continue
 * button.
 */
namespace SeguroApp.Infrastructure.Interfaces
{
    public interface INaviagationQuestion
    {
        bool CanBack { get; }

        bool HasContinueButton { get; }
    }
}
