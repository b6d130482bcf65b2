// Stands in for Android.Views.View (the members renderers use: the context, focus, background
// colour, visibility changes; one view at a time has the focus), ViewStates, and
// Android.Views.InputMethods.InputMethodManager (the soft keyboard; it records the view it was
// last asked to show the keyboard for).
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Graphics.Color BackgroundColor { get; private set; }

        /// <summary>As in a window, one view at a time has the focus.</summary>
        static View focused;

        public bool IsFocused => focused == this;

        public void SetBackgroundColor(Graphics.Color color) => BackgroundColor = color;

        public bool RequestFocus()
        {
            focused = this;
            return true;
        }

        /// <summary>The view's visibility changed (the platform calls it when the view is shown).</summary>
        internal void DispatchVisibilityChanged(ViewStates visibility) => OnVisibilityChanged(this, visibility);

        protected virtual void OnVisibilityChanged(View changedView, [GeneratedEnum] ViewStates visibility)
        {
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2
    }

    public enum HideSoftInputFlags
    {
        ImplicitOnly = 1,
        NotAlways = 2
    }

    public class InputMethodManager : Java.Lang.Object
    {
        public View SoftInputFor { get; private set; }

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            SoftInputFor = view;
            return true;
        }

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
        {
        }
    }
}
