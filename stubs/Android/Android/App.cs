// Stands in for Android.App.Activity. Android calls OnCreate through the framework's
// performCreate; the device program does the same through PerformCreate.
using Android.Content;
using Android.OS;

namespace Android.App
{
    public class Activity : ContextWrapper
    {
        public Activity() : base(new Context())
        {
        }

        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }
    }
}
