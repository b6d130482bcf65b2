/*
 * A navigation page that stores a bindable transition kind, defaulting to SlideFromLeft. Both
 * constructors simply defer to NavigationPage.
 */
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Controls
{
    public class TransitionNavigationPage : NavigationPage
    {
        public static readonly BindableProperty TransitionTypeProperty = BindableProperty.Create(
            nameof(TransitionType), typeof(TransitionType), typeof(TransitionNavigationPage), TransitionType.SlideFromLeft);

        public TransitionType TransitionType
        {
            get => (TransitionType)GetValue(TransitionTypeProperty);
            set => SetValue(TransitionTypeProperty, value);
        }

        public TransitionNavigationPage() : base()
        {
        }
        public TransitionNavigationPage(Page root) : base(root)
        {
        }
    }

}
