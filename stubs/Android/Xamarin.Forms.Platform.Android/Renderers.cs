// Stands in for Forms' Android renderer bases (VisualElementRenderer, ViewRenderer and the
// Entry, Editor, SearchBar, WebView and AppCompat NavigationPage renderers),
// ElementChangedEventArgs and ExportRendererAttribute. Forms.Init registers exported renderers
// as the real one does; SetElement creates the native control and raises OnElementChanged. The
// headless platform creates each shown element's registered renderer through IVisualElementRenderer.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Widget;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement NewElement { get; }

        public TElement OldElement { get; }
    }

    /// <summary>What the platform calls on any element's renderer.</summary>
    public interface IVisualElementRenderer
    {
        void SetElement(VisualElement element);
    }

    /// <summary>A renderer that shows its element through a native control.</summary>
    interface INativeControlRenderer
    {
        global::Android.Views.View NativeControl { get; }
    }

    /// <summary>
    /// This renderer derives from a plain View that holds no child views. Xamarin.Forms'
    /// VisualElementRenderer is a view group that holds the renderers of the element's children.
    /// </summary>
    public class VisualElementRenderer<TElement> : global::Android.Views.View, IVisualElementRenderer where TElement : VisualElement
    {
        public VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = (TElement)element;
            if (Element != null)
                Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>, INativeControlRenderer where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        global::Android.Views.View INativeControlRenderer.NativeControl => Control;

        protected abstract TNativeView CreateNativeControl();

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            // Here the base creates the control itself, once, for the first non-null element. In
            // Xamarin.Forms, CreateNativeControl is virtual rather than abstract, and each
            // renderer creates its control in its own OnElementChanged and passes it to
            // SetNativeControl.
            if (e.NewElement != null && Control == null)
                Control = CreateNativeControl();
            base.OnElementChanged(e);
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context)
        {
        }

        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);
    }

    public class EditorRenderer : ViewRenderer<Editor, FormsEditText>
    {
        public EditorRenderer(Context context) : base(context)
        {
        }

        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, SearchView>
    {
        public SearchBarRenderer(Context context) : base(context)
        {
        }

        protected override SearchView CreateNativeControl() => new SearchView(Context);
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context)
        {
        }

        protected override global::Android.Webkit.WebView CreateNativeControl() => new global::Android.Webkit.WebView(Context);
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationPageRenderer(Context context) : base(context)
        {
        }

        /// <summary>Called for each push and pop with the fragment transaction that shows it.</summary>
        protected virtual void SetupPageTransition(AndroidX.Fragment.App.FragmentTransaction transaction, bool isPush)
        {
        }
    }
}
