// Stands in for Com.UXCam.UXCam (session recording): events and the user identity are recorded
// in HeadlessDevice instead of being sent.
using Xamarin.Forms.Platform.Android;

namespace Com.UXCam
{
    public static class UXCam
    {
        public static void LogEvent(string eventName)
        {
            lock (HeadlessDevice.UXCamEvents)
                HeadlessDevice.UXCamEvents.Add(eventName);
        }

        public static void SetUserIdentity(string userIdentity) => HeadlessDevice.UXCamUserIdentity = userIdentity;
    }
}
