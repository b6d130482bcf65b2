// Stands in for Xamarin.Forms.Platform.Android.Forms and FormsAppCompatActivity. Init installs
// the headless platform into the real Xamarin.Forms (platform services, device info, ticker,
// system styles, exported renderers) and makes the calling thread the UI thread with its
// UiLoop. LoadApplication does the platform's part of starting the app: the app's start and
// its first page's appearing run on the UI loop, as they follow OnCreate on Android.
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            HeadlessDevice.Loop = new UiLoop();
            System.Threading.SynchronizationContext.SetSynchronizationContext(HeadlessDevice.Loop);
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(new HeadlessTicker());
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application)
        {
            Application.SetCurrentApplication(application);
            HeadlessDevice.Platform?.Dispose();
            HeadlessDevice.Platform = new HeadlessPlatform(application, this);
            HeadlessDevice.Finished = false;
            HeadlessDevice.Loop.Post(application.SendStart);
            HeadlessDevice.Loop.Post(HeadlessDevice.Platform.UpdateShown);
        }

        /// <summary>Android's back button.</summary>
        public virtual void OnBackPressed() => HeadlessDevice.Platform?.BackPressed();
    }
}
