/*
 * Shares one IConnectivity instance. It is taken lazily from CrossConnectivity.Current on first
 * read unless a value was assigned earlier.
 */
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace SeguroApp.Infrastructure
{
    public static class Connectivity
    {
        private static IConnectivity connectivity;

        public static IConnectivity Instance
        {
            // Assigning null makes the next read fetch CrossConnectivity.Current again.
            get => connectivity ?? (connectivity = CrossConnectivity.Current);
            set => connectivity = value;
        }
    }
}
