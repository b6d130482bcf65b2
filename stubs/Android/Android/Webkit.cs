// Stands in for Android.Webkit.WebView and WebSettings: no page is rendered; the settings and
// the last URL asked for are kept.
using Android.Content;

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool AllowFileAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
    }

    public class WebView : Views.View
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        public void LoadUrl(string url) => Url = url;
    }
}
