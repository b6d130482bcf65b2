using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
