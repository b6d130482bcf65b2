/*
 * Android entry activity: keeps itself in the static CurrentActivity, initialises Xamarin.Forms
 * with the saved state, then loads the shared App.
 */
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace SeguroApp.Droid
{
    public class MainActivity : FormsAppCompatActivity
    {
        public static MainActivity CurrentActivity;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            CurrentActivity = this;
            Forms.Init(this, bundle);
            LoadApplication(new App());
        }
    }
}
