/*
 * Gives each Xamarin.Forms SearchBar input focus as soon as its element changes. The null check
 * skips the focus request when no native Control exists yet.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using SeguroApp.Droid.Renderers;

[assembly: ExportRenderer(typeof(SearchBar), typeof(CustomSearchRenderer))]
namespace SeguroApp.Droid.Renderers
{
    public class CustomSearchRenderer : SearchBarRenderer
    {
        public CustomSearchRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                Control.RequestFocus();
            }
        }

    }
}
