/*
 * Shows a Lottie animation while IsBusy is true by binding the animation's visibility to this
 * view's IsBusy property.
 */
using Lottie.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.Controls {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Loading : ContentView
    {
        public static BindableProperty IsBusyProperty =
   BindableProperty.Create(nameof(IsBusy),
   typeof(bool),
   typeof(bool),
   false,
   BindingMode.TwoWay
   );

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set{ SetValue(IsBusyProperty, value); }
        }

        public Loading()
        {
            InitializeComponent();

            // Runs after InitializeComponent, which creates the loading element from the XAML;
            // IsBusy defaults to false, so the animation starts hidden.
            loading.SetBinding(
                AnimationView.IsVisibleProperty,
                new Binding("IsBusy", source: this)
             );
        }
    }
}
