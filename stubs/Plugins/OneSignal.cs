// Stands in for OneSignalSDK.Xamarin (and OneSignalSDK.Xamarin.Core), which no registry here
// serves. There is no push service on this machine: the app's calls (initialize, prompt, tags)
// are written to the console and kept, and the device program delivers a notification to the
// handlers the app subscribed, as the push service would: DeliverForeground while the app is
// open (NotificationWillShow), DeliverOpened when the user taps it (NotificationOpened).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OneSignalSDK.Xamarin.Core;

namespace OneSignalSDK.Xamarin.Core
{
    public enum LogLevel
    {
        None,
        Warn
    }

    public class Notification
    {
        public Dictionary<string, object> additionalData { get; set; }
    }

    public class NotificationOpenedResult
    {
        public Notification notification { get; set; }
    }

    /// <summary>
    /// The device's subscription: both stay null until the device program sets them, as on a
    /// first run before the subscription is made.
    /// </summary>
    public class PushSubscriptionState
    {
        public string userId { get; set; }
        public string pushToken { get; set; }
    }
}

namespace OneSignalSDK.Xamarin
{
    public class OneSignal
    {
        public static OneSignal Default { get; } = new OneSignal();

        public LogLevel LogLevel { get; set; }
        public LogLevel AlertLevel { get; set; }
        public string AppId { get; private set; }
        public PushSubscriptionState PushSubscriptionState { get; } = new PushSubscriptionState();

        /// <summary>
        /// The tags sent, by key; a tag sent again replaces the value, as on the service.
        /// </summary>
        public Dictionary<string, string> Tags { get; } = new Dictionary<string, string>();

        public event Func<Notification, Notification> NotificationWillShow;
        public event Action<NotificationOpenedResult> NotificationOpened;

        public void Initialize(string appId)
        {
            AppId = appId;
            Console.WriteLine($"[OneSignal] Initialize {appId}");
        }

        public void PromptForPushNotificationsWithUserResponse()
        {
            Console.WriteLine("[OneSignal] PromptForPushNotificationsWithUserResponse");
        }

        public Task SendTag(string key, string value)
        {
            lock (Tags)
            {
                Tags[key] = value;
            }
            Console.WriteLine($"[OneSignal] SendTag {key}={value}");
            return Task.CompletedTask;
        }

        /// <summary>
        /// A notification arriving while the app is in the foreground. Returns what the app's
        /// NotificationWillShow handler returned: the notification to show, or null to hold it back.
        /// </summary>
        public Notification DeliverForeground(Notification notification)
        {
            Console.WriteLine("[OneSignal] NotificationWillShow");
            return NotificationWillShow == null ? notification : NotificationWillShow(notification);
        }

        /// <summary>
        /// The user tapping a notification.
        /// </summary>
        public void DeliverOpened(Notification notification)
        {
            Console.WriteLine("[OneSignal] NotificationOpened");
            NotificationOpened?.Invoke(new NotificationOpenedResult { notification = notification });
        }
    }
}
