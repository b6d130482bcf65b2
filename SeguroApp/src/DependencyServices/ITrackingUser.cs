/*
 * Platform hook that sets the tracked user's identity from a name and logs named events.
 */
namespace SeguroApp.DependencyServices
{
    public interface ITrackingUser

    {
        void SetUserIdentity(string nome);
        void LogEvent(string evento);
    }
}
