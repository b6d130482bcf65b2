/*
 * A WebView exposing a bindable string Uri stored through UriProperty and defaulting to null.
 */
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Renderers
{
    public class PDFWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create("Uri", typeof(string), typeof(PDFWebView));
        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
