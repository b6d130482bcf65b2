/*
 * Code-behind for a XAML-compiled content view that only loads its markup through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotFoundCard : ContentView
    {
        public NotFoundCard ()
        {
            InitializeComponent();
        }
    }
}
