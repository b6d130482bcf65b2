/*
 * A WebView with an extra bindable string Uri, defaulting to null, which this class does not
 * connect to Source.
 */
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Renderers
{
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create("Uri", typeof(string), typeof(CustomWebView));
        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
