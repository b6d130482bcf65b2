// Stands in for Forms' Android platform services (IPlatformServices), device info, ticker and
// system styles, installed into the real Xamarin.Forms by Forms.Init. Nothing is drawn: sizes
// are estimated from text and font size; timers and main-thread work run on the UiLoop; URIs
// opened outside the app are recorded in HeadlessDevice.OpenedUris.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    class HeadlessPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => !HeadlessDevice.Loop.IsUiThread;

        public OSAppTheme RequestedTheme => HeadlessDevice.RequestedTheme;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => HeadlessDevice.Loop.Post(action);

        public Ticker CreateTicker() => new HeadlessTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Nothing is measured here. For example, a 10-character label at font size 14 is
            // ceil(10 × 14 × 0.5) = 70 wide and ceil(14 × 1.2) = 17 tall. Under a width constraint
            // of 50 it wraps to ceil(70 / 50) = 2 lines, giving 50 × 34. On Android, Forms
            // measures the element's native view instead.
            var fontSize = view.GetType().GetProperty("FontSize")?.GetValue(view) as double? ?? 14;
            var text = (view as Label)?.FormattedText?.ToString() ?? view.GetType().GetProperty("Text")?.GetValue(view) as string ?? "";
            var lineHeight = Math.Ceiling(fontSize * 1.2);
            var width = Math.Ceiling(text.Length * fontSize * 0.5);
            var lines = 1.0;
            if (view is Label && width > widthConstraint && widthConstraint > 0)
            {
                lines = Math.Ceiling(width / widthConstraint);
                width = widthConstraint;
            }

            Size size;
            switch (view)
            {
                case Label _: size = new Size(width, lines * lineHeight); break;
                case Button _: size = new Size(Math.Max(88, width + 32), 48); break;
                case InputView _:
                case Picker _:
                case DatePicker _:
                case TimePicker _: size = new Size(Math.Max(width + 16, 48), Math.Max(lineHeight + 24, 48)); break;
                case Switch _: size = new Size(52, 32); break;
                case CheckBox _: size = new Size(32, 32); break;
                case Slider _: size = new Size(Fill(widthConstraint, 100), 40); break;
                case ProgressBar _: size = new Size(Fill(widthConstraint, 100), 4); break;
                case WebView _: size = new Size(Fill(widthConstraint, 360), Fill(heightConstraint, 640)); break;
                default: size = new Size(48, 48); break;
            }
            return new SizeRequest(size);
        }

        static double Fill(double constraint, double otherwise) => double.IsInfinity(constraint) ? otherwise : constraint;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            if (uri.IsFile)
                return File.OpenRead(uri.LocalPath);

            var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                return null;
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorageFile();

        public void OpenUriAction(Uri uri)
        {
            lock (HeadlessDevice.OpenedUris)
                HeadlessDevice.OpenedUris.Add(uri);
        }

        public void QuitApplication() => HeadlessDevice.Finished = true;

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            HeadlessDevice.Loop.PostDelayed(interval, () =>
            {
                if (callback())
                    StartTimer(interval, callback);
            });
        }
    }

    /// <summary>The app's private storage, as files under the local application data folder.</summary>
    class IsolatedStorageFile : IIsolatedStorageFile
    {
        static string Root => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IsolatedStorage");

        static string Full(string path) => Path.Combine(Root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Root);
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }

    /// <summary>A phone screen: 360x640 dp at 3 pixels per dp, portrait.</summary>
    class HeadlessDeviceInfo : DeviceInfo
    {
        public HeadlessDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>System animations are off, so every Forms animation finishes at once.</summary>
    class HeadlessTicker : Ticker
    {
        public override bool SystemEnabled => false;

        /// <summary>
        /// No frame is ever sent from here. Android's ticker sends a frame on each update of a
        /// platform animator while Forms animations run.
        /// </summary>
        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    /// <summary>The Device.Styles the platform supplies.</summary>
    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary
            {
                [Device.Styles.TitleStyleKey] = LabelStyle(24),
                [Device.Styles.SubtitleStyleKey] = LabelStyle(16),
                [Device.Styles.BodyStyleKey] = LabelStyle(16),
                [Device.Styles.CaptionStyleKey] = LabelStyle(12),
                [Device.Styles.ListItemTextStyleKey] = LabelStyle(16),
                [Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14)
            };
        }

        /// <summary>
        /// Each style sets only a fixed FontSize. On Android, Forms builds these styles from the
        /// theme's text appearances, which can also set the text colour.
        /// </summary>
        static Style LabelStyle(double fontSize) => new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } } };
    }
}
