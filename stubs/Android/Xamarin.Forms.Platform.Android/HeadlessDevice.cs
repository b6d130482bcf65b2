// Stands in for the phone itself: the answers a device gives (accounts, phone number, external
// storage, theme) as settings the device program sets, what the app asked of the device
// (opened URIs, analytics and UXCam events, the soft keyboard), and the screen: the UI loop to
// pump, the page shown on top, the alerts and action sheets waiting for an answer, and what the
// renderers of the elements shown set (focus, a web view's URL).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Accounts;
using Android.OS;
using Android.Views.InputMethods;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class HeadlessDevice
    {
        // Settings: what the device answers.
        public static List<Account> Accounts { get; } = new List<Account>();
        public static string Line1Number { get; set; }
        public static string ExternalStorageDirectory { get; set; } = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "sdcard");
        public static OSAppTheme RequestedTheme { get; set; } = OSAppTheme.Light;

        // What the app asked of the device.
        public static List<Uri> OpenedUris { get; } = new List<Uri>();
        public static List<(string Name, Bundle Parameters)> AnalyticsEvents { get; } = new List<(string, Bundle)>();
        public static List<string> UXCamEvents { get; } = new List<string>();
        public static string UXCamUserIdentity { get; set; }
        public static InputMethodManager InputMethodManager { get; } = new InputMethodManager();
        /// <summary>Set when the app asked to quit, or back left its first page.</summary>
        public static bool Finished { get; set; }

        // The screen.
        /// <summary>The UI thread's loop, set by Forms.Init; pump it with RunUntilIdle.</summary>
        public static UiLoop Loop { get; internal set; }

        internal static HeadlessPlatform Platform { get; set; }

        /// <summary>The page on top: the top modal page, else the main page, followed down
        /// through navigation, tabbed and flyout pages to the page shown.</summary>
        public static Page TopPage => Platform?.ShownPages().LastOrDefault();

        /// <summary>Alerts (AlertArguments) and action sheets (ActionSheetArguments) shown and not
        /// answered yet, oldest first. Answer with SetResult (true/false for an alert, the button's
        /// text or null for a sheet).</summary>
        public static IReadOnlyList<object> PendingDialogs => Platform?.PendingDialogs() ?? new List<object>();

        /// <summary>Whether the view the element's renderer made (or its native control) has the focus.</summary>
        public static bool HasFocus(VisualElement element)
        {
            var renderer = Platform?.RendererOf(element);
            return ((renderer as global::Android.Views.View)?.IsFocused ?? false) || ((renderer as INativeControlRenderer)?.NativeControl?.IsFocused ?? false);
        }

        /// <summary>The URL the native web view of the element's renderer loaded, if any.</summary>
        public static string LoadedUrl(VisualElement element) =>
            ((Platform?.RendererOf(element) as INativeControlRenderer)?.NativeControl as global::Android.Webkit.WebView)?.Url;
    }
}
