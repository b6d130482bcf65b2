// Stands in for Android.Content.Context and ContextWrapper. The device's own context answers
// GetSystemService with the services 003 asks for (telephony, input method); the answers come
// from HeadlessDevice, the device program's settings.
using Android.Telephony;
using Android.Views.InputMethods;
using Xamarin.Forms.Platform.Android;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string TelephonyService = "phone";

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case TelephonyService: return new TelephonyManager();
                case InputMethodService: return HeadlessDevice.InputMethodManager;
                default: return null;
            }
        }
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper(Context baseContext)
        {
            BaseContext = baseContext;
        }

        public Context BaseContext { get; }

        public override Java.Lang.Object GetSystemService(string name) => BaseContext.GetSystemService(name);
    }
}
