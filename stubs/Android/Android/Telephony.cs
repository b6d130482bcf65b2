// Stands in for Android.Telephony.TelephonyManager: the line-1 number is the one the device
// program sets in HeadlessDevice.Line1Number.
using Xamarin.Forms.Platform.Android;

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        public string Line1Number => HeadlessDevice.Line1Number;
    }
}
