// Stands in for the native controls behind Forms' Entry/Editor (FormsEditText) and SearchBar
// (Android.Widget.SearchView).
using Android.Content;

namespace Android.Widget
{
    public class SearchView : Views.View
    {
        public SearchView(Context context) : base(context)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsEditText : global::Android.Views.View
    {
        public FormsEditText(global::Android.Content.Context context) : base(context)
        {
        }
    }
}
