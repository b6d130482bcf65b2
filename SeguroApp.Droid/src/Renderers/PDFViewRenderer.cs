/*
 * Shows a PDFWebView's document with the pdf.js viewer bundled in the app assets. File access is
 * turned on for the native WebView, and then viewer.html is loaded with the element's Uri,
 * URL-encoded, as its file parameter.
 */
using System;
using System.Net;
using Android.Content;
using Android.Webkit;
using SeguroApp.Droid.Renderers;
using SeguroApp.Infrastructure.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SeguroApp.Infrastructure.Renderers.PDFWebView), typeof(PDFViewRenderer))]
namespace SeguroApp.Droid.Renderers
{
    public class PDFViewRenderer : WebViewRenderer
    {
        private PDFWebView customWebView;

        public PDFViewRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)

        {
            base.OnElementChanged(e);
            // A null NewElement means the renderer is being detached; no settings change and
            // nothing loads.
            if (e.NewElement != null)
            {
                //get custom webview
                var customWebView = Element as PDFWebView;

                //We need to grant the permission first
                Control.Settings.AllowFileAccess = true;
                // The viewer page is itself a file URL that fetches the PDF named in its
                // parameter, so it needs file-URL access.
                Control.Settings.AllowFileAccessFromFileURLs = true;
                Control.Settings.AllowUniversalAccessFromFileURLs = true;

                //load pdf js from assets
                if (!String.IsNullOrEmpty(customWebView.Uri))
                {
                    // A null or empty Uri leaves the WebView without a page; URL encoding keeps
                    // slashes and spaces in the path from breaking the query string.
                    Control.LoadUrl("file:///android_asset/pdfjs/web/viewer.html?file=" + WebUtility.UrlEncode(customWebView.Uri));
                }
            }
        }
    }
}
