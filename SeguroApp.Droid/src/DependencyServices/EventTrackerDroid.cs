/*
 * Sends analytics events to Firebase Analytics. The two shorter overloads both call the dictionary
 * overload, which copies each pair into a Bundle as string extras. A Firebase instance is fetched
 * on every call from MainActivity.CurrentActivity's context.
 */
using System.Collections.Generic;
using Android.OS;
using Firebase.Analytics;
using SeguroApp.Infrastructure.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(SeguroApp.Droid.DependencyServices.EventTrackerDroid))]
namespace SeguroApp.Droid.DependencyServices
{
    public class EventTrackerDroid : IEventTracker
    {
        public void SendEvent(string eventId)
        {
            SendEvent(eventId, null);
        }

        public void SendEvent(string eventId, string paramName, string value)
        {
            SendEvent(eventId, new Dictionary<string, string> { { paramName, value } });
        }

        public void SendEvent(string eventId, IDictionary<string, string> parameters)
        {
            var firebaseAnalytics = FirebaseAnalytics.GetInstance(MainActivity.CurrentActivity.BaseContext);

            // A null dictionary, which the id-only overload passes, logs the event with no
            // parameter bundle.
            if (parameters == null)
            {
                firebaseAnalytics.LogEvent(eventId, null);
                return;
            }

            var bundle = new Bundle();

            foreach (KeyValuePair<string, string> entry in parameters)
                bundle.PutString(entry.Key, entry.Value);

            firebaseAnalytics.LogEvent(eventId, bundle);
        }
    }
}
