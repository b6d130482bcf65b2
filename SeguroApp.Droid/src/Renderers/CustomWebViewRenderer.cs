/*
 * Shows a CustomWebView's document through the embedded Google Drive viewer page. When an element
 * is attached, its Uri is URL-encoded and passed as the viewer's url query parameter, so the
 * remote page renders the document.
 */
using System.Net;
using Android.Content;
using Android.Runtime;
using Android.Webkit;
using SeguroApp.Droid.Renderers;
using SeguroApp.Infrastructure.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomWebView), typeof(CustomWebViewRenderer))]
namespace SeguroApp.Droid.Renderers
{
    public class CustomWebViewRenderer : Xamarin.Forms.Platform.Android.WebViewRenderer
    {
        public CustomWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)

        {
            base.OnElementChanged(e);
            // A null NewElement means the element is being detached, so nothing is loaded.
            if (e.NewElement != null)
            {
                //get custom webview
                CustomWebView cWebview;
                cWebview = Element as CustomWebView;
                // Universal access from file URLs stays off here, because the content is a remote
                // https page.
                Control.Settings.AllowUniversalAccessFromFileURLs = false;
                Control.LoadUrl($"https://drive.google.com/viewerng/viewer?embedded=true&url={WebUtility.UrlEncode(cWebview.Uri)}");
            }
        }
    }
}
