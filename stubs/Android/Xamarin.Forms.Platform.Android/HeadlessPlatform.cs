// Stands in for Forms' Android Platform: the application's modal stack (it is the
// Application's NavigationProxy.Inner, as on Android), IsPlatformEnabled on every element as it
// is added, Appearing/Disappearing as the page shown changes (main page set, push, pop, modal
// push and pop), a WebView's Navigating/Navigated as its Source loads, and the alerts and action
// sheets pages send.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    class HeadlessPlatform : INavigation
    {
        readonly Application _application;
        readonly List<Page> _modals = new List<Page>();
        readonly List<object> _dialogs = new List<object>();
        readonly ConditionalWeakTable<Element, object> _watched = new ConditionalWeakTable<Element, object>();
        List<Page> _shown = new List<Page>();

        public HeadlessPlatform(Application application)
        {
            _application = application;
            application.NavigationProxy.Inner = this;
            application.DescendantAdded += (sender, e) => Enable(e.Element);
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

        /// <summary>Raises Appearing/Disappearing for the pages that came on or left the screen.</summary>
        public void UpdateShown()
        {
            var shown = ShownPages();
            foreach (var page in _shown.Except(shown).Reverse())
                page.SendDisappearing();
            foreach (var page in shown.Except(_shown))
                page.SendAppearing();
            _shown = shown;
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
