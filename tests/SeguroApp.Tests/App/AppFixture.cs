using System;
using System.IO;
using System.Runtime.CompilerServices;
using PerfilApi;
using SeguroApp.Droid;
using SeguroApp.Device;
using Xamarin.Forms;
using Xunit;

namespace SeguroApp.Tests.App
{
    /// <summary>
    /// The app opened once on the phone, as run.sh opens it: the backend stand-in in this process,
    /// SEGUROAPP_API_URL pointing at it and HOME at a new folder with Documents (where the app keeps
    /// its database). Forms state is static, so there is one app for all the app tests.
    /// </summary>
    public class AppFixture : IDisposable
    {
        public Servidor Servidor { get; }
        public Phone Phone { get; }
        /// <summary>What the phone showed when the app opened.</summary>
        public string Abertura { get; }

        public AppFixture()
        {
            var home = Directory.CreateTempSubdirectory("seguroapp-app").FullName;
            Environment.SetEnvironmentVariable("HOME", home);
            Servidor = Server.Start("http://127.0.0.1:0");
            Environment.SetEnvironmentVariable("SEGUROAPP_API_URL", Servidor.BaseAddress);
            Phone = Phone.Start(out var abertura);
            Abertura = abertura;
        }

        /// <summary>
        /// Closes what a test left open (modal pages, pushed pages) and returns the screen, Home.
        /// </summary>
        public string VoltarParaHome()
        {
            return Phone.Run(() =>
            {
                var navegacao = Application.Current.MainPage.Navigation;
                while (navegacao.ModalStack.Count > 0)
                    navegacao.PopModalAsync(false);
                navegacao.PopToRootAsync(false);
            });
        }

        public void Dispose() => Servidor.Dispose();
    }

    static class CabecaAndroid
    {
        /// <summary>
        /// DependencyService scans the loaded assemblies once, when Forms first starts. Another
        /// fixture may start Forms before the app is opened, so the Android head (whose services,
        /// e.g. ITrackingUser, are [assembly: Dependency]) is loaded with the tests.
        /// </summary>
        [ModuleInitializer]
        internal static void Carregar() => RuntimeHelpers.RunClassConstructor(typeof(MainActivity).TypeHandle);
    }

    [CollectionDefinition("App", DisableParallelization = true)]
    public class AppCollection : ICollectionFixture<AppFixture> { }
}
