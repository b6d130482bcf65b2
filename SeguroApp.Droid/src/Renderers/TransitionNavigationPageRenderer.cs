/*
 * Applies custom fragment animations to a TransitionNavigationPage on Android. The page's
 * TransitionType is cached in _transitionType when the element is attached and again whenever that
 * bindable property changes. The base NavigationPageRenderer then calls SetupPageTransition for
 * each push or pop, and that method picks a set of animation resources from the cached value and
 * the push flag.
 */
using Android.Content;
using SeguroApp.Droid.Renderers;
using SeguroApp.Infrastructure.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using SeguroApp.Infrastructure.Extensions;

[assembly: ExportRenderer(typeof(TransitionNavigationPage), typeof(TransitionNavigationPageRenderer))]

namespace SeguroApp.Droid.Renderers
{
    public class TransitionNavigationPageRenderer : NavigationPageRenderer
    {
        /// <summary>
        /// Cached copy of the page's TransitionType; it holds the enum's default value until
        /// UpdateTransitionType first runs.
        /// </summary>
        TransitionType _transitionType;

        public TransitionNavigationPageRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
                UpdateTransitionType();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only the TransitionType property triggers a re-read; any other property change keeps
            // the cached value.
            if (e.PropertyName == TransitionNavigationPage.TransitionTypeProperty.PropertyName)
                UpdateTransitionType();
        }

        protected override void SetupPageTransition(AndroidX.Fragment.App.FragmentTransaction transaction, bool isPush)
        {
            // SetCustomAnimations takes enter, exit, popEnter and popExit resources in that order.
            // For example, SlideRight on a push uses slide_from_right for the entering page and
            // slide_to_left for the leaving one.
            switch (_transitionType)
            {
                // None and Vertical add no custom animations to the transaction here.
                case TransitionType.None: break;
                case TransitionType.Vertical: break;
                // These non-directional cases use one set for both push and pop, reusing the enter
                // resource as popExit and the exit resource as popEnter.
                case TransitionType.VerticalPath: transaction.SetCustomAnimations(Resource.Animation.slideinup, Resource.Animation.slideoutup, Resource.Animation.slideoutup, Resource.Animation.slideinup); break;
                case TransitionType.DrillIn: transaction.SetCustomAnimations(Resource.Animation.pushup_in, Resource.Animation.pushup_out, Resource.Animation.pushup_out, Resource.Animation.pushup_in); break;
                case TransitionType.DrillInPath: transaction.SetCustomAnimations(Resource.Animation.pushdown_in, Resource.Animation.pushdown_out, Resource.Animation.pushdown_out, Resource.Animation.pushdown_in); break;

                // The directional cases swap their resource sets between push and pop, so a pop
                // plays the mirror of the push.
                case TransitionType.SlideRight:
                    if (isPush) transaction.SetCustomAnimations(Resource.Animation.slide_from_right, Resource.Animation.slide_to_left, Resource.Animation.slide_from_left, Resource.Animation.slide_to_right);
                    else transaction.SetCustomAnimations(Resource.Animation.slide_from_left, Resource.Animation.slide_to_right, Resource.Animation.slide_from_right, Resource.Animation.slide_to_left);
                    break;
                // NavPagePath is SlideRight reversed: its push set equals SlideRight's pop set and
                // the other way round. SlideRightFadeOutPath does the same with the fade resources
                // of SlideRightFadeOut.
                case TransitionType.NavPagePath:
                    if (isPush) transaction.SetCustomAnimations(Resource.Animation.slide_from_left, Resource.Animation.slide_to_right, Resource.Animation.slide_from_right, Resource.Animation.slide_to_left);
                    else transaction.SetCustomAnimations(Resource.Animation.slide_from_right, Resource.Animation.slide_to_left, Resource.Animation.slide_from_left, Resource.Animation.slide_to_right);
                    break;
                case TransitionType.SlideRightFadeOut:
                    if (isPush) transaction.SetCustomAnimations(Resource.Animation.slide_from_right_fade, Resource.Animation.slide_to_left_fade, Resource.Animation.slide_from_left_fade, Resource.Animation.slide_to_right_fade);
                    else transaction.SetCustomAnimations(Resource.Animation.slide_from_left_fade, Resource.Animation.slide_to_right_fade, Resource.Animation.slide_from_right_fade, Resource.Animation.slide_to_left_fade);
                    break;
                case TransitionType.SlideRightFadeOutPath:
                    if (isPush) transaction.SetCustomAnimations(Resource.Animation.slide_from_left_fade, Resource.Animation.slide_to_right_fade, Resource.Animation.slide_from_right_fade, Resource.Animation.slide_to_left_fade);
                    else transaction.SetCustomAnimations(Resource.Animation.slide_from_right_fade, Resource.Animation.slide_to_left_fade, Resource.Animation.slide_from_left_fade, Resource.Animation.slide_to_right_fade);
                    break;
            }
        }

        void UpdateTransitionType()
        {
            // A direct cast, so this relies on the renderer being attached to a
            // TransitionNavigationPage, as the ExportRenderer registration maps it.
            var pageContainer = (TransitionNavigationPage) Element;
            _transitionType = pageContainer.TransitionType;
        }
    }
}
