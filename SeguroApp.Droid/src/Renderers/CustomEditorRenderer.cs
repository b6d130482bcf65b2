/*
 * Android renderer for Xamarin.Forms Editor controls. It clears the native background when the
 * control is created, and each time the view becomes visible it takes focus and requests the soft
 * keyboard.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using SeguroApp.Droid.Renderers;

[assembly: ExportRenderer(typeof(Editor), typeof(CustomEditorRenderer))]
namespace SeguroApp.Droid.Renderers
{
    public class CustomEditorRenderer : EditorRenderer
    {
        public CustomEditorRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            // A transparent color replaces the native EditText background drawable, so only the
            // Forms-level styling shows.
            Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
        }

        protected override void OnVisibilityChanged(Android.Views.View changedView, [GeneratedEnum] ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);
            // Only the transition to Visible does anything; hiding the view leaves the focus and
            // the keyboard as they are.
            if (visibility == ViewStates.Visible)
            {
                changedView.RequestFocus();
                var inputMethodManager = Control.Context.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
                // ShowSoftInput targets this control directly, and ToggleSoftInput then acts on
                // the current input state. Both pass ShowFlags.Forced, which keeps the keyboard up
                // until it is hidden explicitly.
                inputMethodManager.ShowSoftInput(Control, Android.Views.InputMethods.ShowFlags.Forced);
                inputMethodManager.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);
            }
        }

    }
}
