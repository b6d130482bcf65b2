// Stands in for Firebase.Analytics.FirebaseAnalytics: events are recorded in
// HeadlessDevice.AnalyticsEvents instead of being sent.
using Android.Content;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        public static FirebaseAnalytics GetInstance(Context context) => instance;

        public void LogEvent(string name, Bundle parameters)
        {
            lock (HeadlessDevice.AnalyticsEvents)
                HeadlessDevice.AnalyticsEvents.Add((name, parameters));
        }
    }
}
