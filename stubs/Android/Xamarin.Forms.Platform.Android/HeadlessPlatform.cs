// Stands in for Forms' Android Platform: the application's modal stack (it is the
// Application's NavigationProxy.Inner, as on Android), IsPlatformEnabled on every element as it
// is added, Appearing/Disappearing as the page shown changes (main page set, push, pop, modal
// push and pop), a WebView's Navigating/Navigated as its Source loads, the alerts and action
// sheets pages send, and, as Android creates them when an element is shown, the renderers
// registered for the elements on the pages shown.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    class HeadlessPlatform : INavigation
    {
        readonly Application _application;
        readonly List<Page> _modals = new List<Page>();
        readonly List<object> _dialogs = new List<object>();
        readonly ConditionalWeakTable<Element, object> _watched = new ConditionalWeakTable<Element, object>();
        readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> _renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        readonly Context _context;
        List<Page> _shown = new List<Page>();

        public HeadlessPlatform(Application application, Context context)
        {
            _application = application;
            _context = context;
            application.NavigationProxy.Inner = this;
            application.DescendantAdded += (sender, e) =>
            {
                Enable(e.Element);
                if (OnShownPage(e.Element))
                    CreateRenderer(e.Element);
            };
            application.PropertyChanged += OnApplicationPropertyChanged;
            if (application.MainPage != null)
                Enable(application.MainPage);

            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, arguments) => AddDialog(arguments));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, arguments) => AddDialog(arguments));
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }

        void AddDialog(object arguments)
        {
            lock (_dialogs)
                _dialogs.Add(arguments);
        }

        public IReadOnlyList<object> PendingDialogs()
        {
            lock (_dialogs)
            {
                _dialogs.RemoveAll(d => d is AlertArguments a ? a.Result.Task.IsCompleted : ((ActionSheetArguments)d).Result.Task.IsCompleted);
                return _dialogs.ToList();
            }
        }

        /// <summary>The pages on screen, from the root (top modal, else the main page) down.</summary>
        public List<Page> ShownPages()
        {
            var pages = new List<Page>();
            var page = _modals.Count > 0 ? _modals[_modals.Count - 1] : _application.MainPage;
            while (page != null)
            {
                pages.Add(page);
                page = page is IPageContainer<Page> container ? container.CurrentPage : (page as FlyoutPage)?.Detail;
            }
            return pages;
        }

        /// <summary>Android's back button: the top modal page, else the main page, handles it;
        /// an unhandled back pops the modal, or on the main page leaves the app.</summary>
        public void BackPressed()
        {
            if (_modals.Count > 0)
            {
                if (!_modals[_modals.Count - 1].SendBackButtonPressed())
                    _application.MainPage.Navigation.PopModalAsync();
                return;
            }
            if (_application.MainPage?.SendBackButtonPressed() != true)
            {
                HeadlessDevice.Finished = true;
                _application.SendSleep();
            }
        }

        /// <summary>Creates the renderers of the pages that came on the screen and raises
        /// Appearing/Disappearing for the pages that came on or left it.</summary>
        public void UpdateShown()
        {
            var shown = ShownPages();
            var left = _shown.Except(shown).Reverse().ToList();
            var came = shown.Except(_shown).ToList();
            _shown = shown;
            foreach (var page in came)
                CreateRenderers(page);
            foreach (var page in left)
                page.SendDisappearing();
            foreach (var page in came)
                page.SendAppearing();
        }

        /// <summary>The renderer the platform created for the element, if any.</summary>
        public IVisualElementRenderer RendererOf(VisualElement element) => _renderers.TryGetValue(element, out var renderer) ? renderer : null;

        bool OnShownPage(Element element)
        {
            for (var each = element; each != null; each = each.Parent)
                if (each is Page page)
                    return _shown.Contains(page);
            return false;
        }

        /// <summary>The renderers of the element and of what it holds, down to the pages not shown.</summary>
        void CreateRenderers(Element element)
        {
            if (element is Page page && !_shown.Contains(page))
                return;
            CreateRenderer(element);
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                CreateRenderers(child);
        }

        /// <summary>As Android shows an element: the renderer registered for its type (the most
        /// derived one) is created with the activity as its context, gets the element, and a
        /// visible element's view becomes visible.</summary>
        void CreateRenderer(Element element)
        {
            if (!(element is VisualElement visual) || _renderers.TryGetValue(visual, out _))
                return;
            var type = Registrar.Registered.GetHandlerTypeForObject(visual);
            var renderer = type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type) ? (IVisualElementRenderer)Activator.CreateInstance(type, _context) : null;
            _renderers.Add(visual, renderer);
            renderer?.SetElement(visual);
            if (renderer != null && visual.IsVisible)
                ((global::Android.Views.View)renderer).DispatchVisibilityChanged(ViewStates.Visible);
        }

        /// <summary>As the renderer's transition, a push ends once the page pushed has appeared.</summary>
        Task<bool> Pushed()
        {
            var push = new TaskCompletionSource<bool>();
            HeadlessDevice.Loop.Post(() =>
            {
                UpdateShown();
                push.TrySetResult(true);
            });
            return push.Task;
        }

        void ShownChanged() => HeadlessDevice.Loop.Post(UpdateShown);

        void Enable(Element element)
        {
            foreach (var each in new[] { element }.Concat(element.Descendants()))
            {
                if (each is VisualElement visual)
                    visual.IsPlatformEnabled = true;
                if ((each is IPageContainer<Page> || each is FlyoutPage) && !_watched.TryGetValue(each, out _))
                {
                    _watched.Add(each, null);
                    each.PropertyChanged += OnContainerPropertyChanged;
                    if (each is INavigationPageController navigation)
                        navigation.PushRequested += (sender, e) => e.Task = Pushed();
                }
                if (each is WebView web && !_watched.TryGetValue(each, out _))
                {
                    _watched.Add(each, null);
                    web.PropertyChanged += (sender, e) => { if (e.PropertyName == WebView.SourceProperty.PropertyName) Load(web); };
                    Load(web);
                }
            }
        }

        /// <summary>As the Android renderer loads a WebView's Source: Navigating, then Navigated
        /// once the page has loaded (nothing is fetched; the URL is what the screen shows).</summary>
        static void Load(WebView web)
        {
            if (!(web.Source is UrlWebViewSource source))
                return;
            ((IWebViewController)web).SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, source.Url));
            HeadlessDevice.Loop.Post(() => ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, source.Url, WebNavigationResult.Success)));
        }

        void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Application.MainPage))
                return;
            _modals.Clear();
            if (_application.MainPage != null)
                Enable(_application.MainPage);
            ShownChanged();
        }

        void OnContainerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(NavigationPage.CurrentPage) || e.PropertyName == nameof(FlyoutPage.Detail))
                ShownChanged();
        }

        public IReadOnlyList<Page> ModalStack => _modals.ToList();

        public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);

        public Task PushModalAsync(Page modal, bool animated)
        {
            _modals.Add(modal);
            Enable(modal);
            ShownChanged();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var modal = _modals[_modals.Count - 1];
            _modals.RemoveAt(_modals.Count - 1);
            ShownChanged();
            return Task.FromResult(modal);
        }

        // Page navigation belongs to NavigationPage; on Android the platform does not do it.
        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public void InsertPageBefore(Page page, Page before) => throw NotGlobal();

        public Task<Page> PopAsync() => throw NotGlobal();

        public Task<Page> PopAsync(bool animated) => throw NotGlobal();

        public Task PopToRootAsync() => throw NotGlobal();

        public Task PopToRootAsync(bool animated) => throw NotGlobal();

        public Task PushAsync(Page page) => throw NotGlobal();

        public Task PushAsync(Page page, bool animated) => throw NotGlobal();

        public void RemovePage(Page page) => throw NotGlobal();

        static Exception NotGlobal() => new InvalidOperationException("Page navigation needs a NavigationPage on Android.");
    }
}
