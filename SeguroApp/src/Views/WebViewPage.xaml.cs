/*
 * Loads the given address into a web view, shows a loading indicator while each page loads, and
 * binds a view model that shares this page's navigation stack.
 */
using Lottie.Forms;
using SeguroApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {

        public WebViewPage(string url) {
            InitializeComponent();
            // The string converts implicitly to a URL web view source.
            web_view.Source = url;
            WebViewViewModel modelView = new WebViewViewModel()
            {
                Navigation = Navigation
            };
            BindingContext = modelView;
        }

        void CustomView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            loading.IsVisible = false;
        }

        void CustomView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Shown when a navigation starts; the Navigated handler hides it again.
            loading.IsVisible = true;
        }
    }
}
