// Stands in for Xam.Plugin.Connectivity (Plugin.Connectivity, Plugin.Connectivity.Abstractions),
// which no registry here serves. Whether the device is online is the device's answer: the
// device program sets CrossConnectivity.Current.IsConnected, and a change raises
// ConnectivityChanged as the radio would.
using System;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public interface IConnectivity
    {
        bool IsConnected { get; }
        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation : IConnectivity
    {
        // Online until the device program says otherwise: the backend is on this machine.
        private bool isConnected = true;

        public bool IsConnected
        {
            get => isConnected;
            set
            {
                if (isConnected == value)
                    return;
                isConnected = value;
                Console.WriteLine($"[Connectivity] IsConnected={value}");
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = value });
            }
        }

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
