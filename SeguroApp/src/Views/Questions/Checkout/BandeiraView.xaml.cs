/*
 * A XAML-compiled Xamarin.Forms view whose bindings resolve against a checkout view model supplied
 * by its creator.
 */
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BandeiraView : ContentView
    {
        private readonly CheckoutPageViewModel _viewModel;

        public BandeiraView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();

            // The field and the binding context hold the same caller-supplied instance.
            BindingContext = _viewModel = viewModel;
        }
    }
}
