/*
 * App boots the application: it registers the DependencyService mappings, builds the Home page
 * inside a NavigationPage, sets up OneSignal push handling and starts App Center in OnStart. A
 * lazily opened LiteDB file is shared through a static property. Both push handlers look for a
 * "ChaveResultadoPronto" entry in the notification's extra data. When they find one, they store it
 * in the key-value store, send analytics and publish "AbrirTelaResultados" through MessagingCenter
 * so a subscriber can open the results screen. App links push the Cotacoes page onto Home's
 * navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using SeguroApp.DataStore;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.DependencyServices;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Interfaces.Navigation;
using SeguroApp.Infrastructure.Navigation;
using SeguroApp.Models;
using SeguroApp.Services;
using SeguroApp.Services.Interfaces;
using SeguroApp.Views.Pages;
using FFImageLoading.Forms;
using Xamarin.Forms;
using LiteDB;
using Lottie.Forms;
using OneSignalSDK.Xamarin;
using OneSignalSDK.Xamarin.Core;
using PerfilApi.Domain.Entities;
using SeguroApp.ViewModels;
using Fabricante = PerfilApi.Domain.Entities.Fabricante;
using Modelo = PerfilApi.Domain.Entities.Modelo;

namespace SeguroApp
{
    public partial class App : Application
    {
        #region LiteDatabase

        /// <summary>
        /// Backing field for LiteDB. It stays null until the property is first read and then holds
        /// the single handle every caller shares.
        /// </summary>
        private static LiteDatabase db;
        /// <summary>
        /// Set in the constructor and used by OnAppLinkRequestReceived, which pushes pages through
        /// Home.Navigation.
        /// </summary>
        public static Views.Pages.Home Home;
        /// <summary>
        /// Opens "Seguro.db" on first access, in the folder the platform's IFileHelper reports, and
        /// returns the same instance on later reads.
        /// </summary>
        public static LiteDatabase LiteDB
        {
            get
            {
                if (db == null)
                {
                    var fileHelper = DependencyService.Get<IFileHelper>();
                    var databasePath = fileHelper.GetLocalFilePath("Seguro.db");
                    db = new LiteDatabase(databasePath);
                }

                return db;
            }
        }
        #endregion
        
        /// <summary>
        /// Both values are copied once from OneSignal's subscription state in the constructor and
        /// are declared nullable. Nothing in this class refreshes them afterwards.
        /// </summary>
        public static string? PushToken { get; set; }
        public static string? PlayerId { get; set; }
        /// <summary>
        /// A static flag that only lasts for the life of the process; nothing here writes it to
        /// storage.
        /// </summary>
        public static bool UsuarioJaViuOnboardingCheckoutNaSessao { get; set; }
        public App()
        {
            // Process-wide unhandled exceptions go to CurrentDomainOnUnhandledException, which
            // reports them through IErrorService.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;   
            InitializeComponent();
            
            // Runs before Home is built and before the OneSignal block, whose catch resolves
            // IErrorService from these registrations.
            RegisterDependencies();
            Home = new Home();
            MainPage = new NavigationPage(Home);

            // A OneSignal failure is reported and swallowed here, so the app still starts with
            // MainPage already set.
            try
            {
                OneSignal.Default.LogLevel = LogLevel.Warn;
                OneSignal.Default.AlertLevel = LogLevel.None;
                OneSignal.Default.Initialize("YOUR_ONESIGNAL_APP_ID");
                // Push events are handled by two methods. Default_NotificationOpened handles a tap
                // on a notification, and Default_NotificationWillShow handles a notification that
                // is about to be shown.
                OneSignal.Default.NotificationOpened += Default_NotificationOpened;
                OneSignal.Default.PromptForPushNotificationsWithUserResponse();
                OneSignal.Default.NotificationWillShow += Default_NotificationWillShow;
                // Read right after the permission prompt is requested, so these hold whatever
                // subscription state OneSignal has at that moment.
                PlayerId = OneSignal.Default.PushSubscriptionState.userId;
                PushToken = OneSignal.Default.PushSubscriptionState.pushToken;
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e);
            }
        }
        /// <summary>
        /// When ExceptionObject is not an Exception, ex is null and the report contains only the
        /// prefix text.
        /// </summary>
        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = e.ExceptionObject as Exception;

            // Each inner exception is reported on its own. For example, an AggregateException that
            // wraps three exceptions produces three TrackError calls.
            if (ex is AggregateException aggregate)
            {
                foreach (var inner in aggregate.InnerExceptions)
                {
                    DependencyService
                        .Get<IErrorService>()
                        .TrackError("Erro não tratado: " + inner);
                }
            }
            else
            {
                DependencyService
                    .Get<IErrorService>()
                    .TrackError("Erro não tratado: " + ex);
            }

        }
        /// <summary>
        /// Does the same work as Default_NotificationOpened and also sets the profile's status to
        /// resultado_encaminhado_automatico. It returns the notification it received, so OneSignal
        /// goes on to display it.
        /// </summary>
        private Notification Default_NotificationWillShow(Notification notification)
        {
            try
            {
                Dictionary<string, object> additionalData = notification?.additionalData;

                // With null data the null-conditional comparison is false, so a notification
                // without extra data is only returned.
                if (additionalData?.Count > 0)
                {
                    object chaveCotacaoPush = null;
                    // The lookup is by exact key, and TryGetValue leaves the out value null when
                    // the key is absent, so chave stays null.
                    additionalData.TryGetValue("ChaveResultadoPronto", out chaveCotacaoPush);


                    var chave = chaveCotacaoPush?.ToString();

                    if (chave != null)
                    {
                        // Updates the stored profile identified by the pushed key.
                        DependencyService.Get<IPerfilDB>().UpdateStatus(chave, Status.resultado_encaminhado_automatico);
                    }

                    if (chave != null)
                    {
                        // The key is stored under a fixed Key and KeyId of "ChaveResultadoPronto"
                        // and the received value.
                        DependencyService.Get<IChaveValorDB>().AddItem(new PerfilApi.Domain.Model.ChaveValor
                        {
                            Value = chave,
                            Key = "ChaveResultadoPronto",
                            KeyId = "ChaveResultadoPronto"
                        });
                        DependencyService.Get<IAnalyticsService>().TrackInfo("Navegou por push em ver Resultados", new System.Collections.Generic.Dictionary<string, string>
                        {
                            {"Tela","Home" },
                            { "Evento","OnAppearing" }
                        });
                        // Both analytics calls run on the thread pool without being awaited, so
                        // the handler returns without waiting for them. Guid.Parse expects chave
                        // to be in GUID text form.
                        Task.Run(()=>DependencyService.Get<IAnalyticsService>().SendTag("Clicou em ver Resultados", Guid.Parse(chave)));
                        Task.Run(()=>DependencyService.Get<IAnalyticsService>().TrackMetricaConversao(new MetricaConversao("Clicou em ver Resultados", Guid.Parse(chave), DateTime.Now)));
                        // Subscribers registered for <object, ResultadoCotacaoViewModel> under
                        // "AbrirTelaResultados" receive a view model that carries only Chave.
                        MessagingCenter.Send<object, ResultadoCotacaoViewModel>(this, "AbrirTelaResultados", new ResultadoCotacaoViewModel()
                        {
                            Chave = chave
                        });
                    }
                   
                }
               
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e);
            }
            // The same notification is returned whether or not the processing above threw.
            return notification;
        }
        
        /// <summary>
        /// Called when the user opens a notification. It stores the key, sends the same analytics
        /// and message as Default_NotificationWillShow, and leaves the profile status unchanged.
        /// </summary>
        private void Default_NotificationOpened(NotificationOpenedResult result)
        {
            try 
            {
                Dictionary<string, object> additionalData = result.notification.additionalData;

                if (additionalData?.Count > 0)
                {
                    object chaveCotacaoPush = null;
                    additionalData.TryGetValue("ChaveResultadoPronto", out chaveCotacaoPush);


                    var chave = chaveCotacaoPush?.ToString();

                    if (chave != null)
                    {
                        DependencyService.Get<IChaveValorDB>().AddItem(new PerfilApi.Domain.Model.ChaveValor
                        {
                            Value = chave,
                            Key = "ChaveResultadoPronto",
                            KeyId = "ChaveResultadoPronto"
                        });
                        DependencyService.Get<IAnalyticsService>().TrackInfo("Navegou por push em ver Resultados", new System.Collections.Generic.Dictionary<string, string>
                        {
                            {"Tela","Home" },
                            { "Evento","OnAppearing" }
                        });
                        Task.Run(()=>DependencyService.Get<IAnalyticsService>().SendTag("Clicou em ver Resultados", Guid.Parse(chave)));
                        Task.Run(()=>DependencyService.Get<IAnalyticsService>().TrackMetricaConversao(new MetricaConversao("Clicou em ver Resultados", Guid.Parse(chave), DateTime.Now)));
                        MessagingCenter.Send<object, ResultadoCotacaoViewModel>(this, "AbrirTelaResultados", new ResultadoCotacaoViewModel()
                        {
                            Chave = chave
                        });
                    }
                   
                }
               
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e);
            }


        }

        /// <summary>
        /// For a non-null link, the full URI text is kept in the static
        /// StartupParameter.UrlParameterFromWebCalling before Cotacoes(false) is pushed. A null uri
        /// skips navigation, and the base method is called either way.
        /// </summary>
        protected override async void OnAppLinkRequestReceived(Uri uri)
        {
            if (uri != null)
            {
                StartupParameter.UrlParameterFromWebCalling = uri.ToString();
                // The quotes page is pushed directly, without a NavigationPage of its own.
                await Home.Navigation.PushAsync(new Cotacoes(false));
            }

            base.OnAppLinkRequestReceived(uri);
        }

        /// <summary>
        /// Maps each interface to its implementation for later DependencyService.Get calls. Most
        /// mappings are by type, while ICotacaoServices gets one instance built here.
        /// </summary>
        static void RegisterDependencies()
        {
            // Serviços e outros
            DependencyService.Register<IDataStore<Fabricante>, FabricanteDataStore>();
            
            DependencyService.Register<IDataStore<Modelo>, ModeloDB>();

            DependencyService.Register<IDataStore<Veiculo>, VeiculoDB>();
            
            DependencyService.Register<IDataStore<VeiculoAno>, VeiculoAnoDB>();
           
            DependencyService.Register<IDataStore<LogErro>, LogErroDB>();
            
            DependencyService.Register<IDataStore<CupomDesconto>, CupomDescontoBD>();

            DependencyService.Register<IDataStore<Usuario>, UsuarioDB>();

            DependencyService.Register<IDataStore<PerfilApi.Domain.Model.Cotacao>, CotacaoDB>();
            
            DependencyService.Register<IChaveValorDB, ChaveValorDB>();

            DependencyService.Register<IFormCacheDB, FormCacheDB>();

            DependencyService.Register<IDadosCompraDB, DadosCompraDB>();

            // PerfilChaveDB is registered twice, once under IPerfilChave and again under
            // IDataStore<PerfilChave>.
            DependencyService.Register<IPerfilChave, PerfilChaveDB>();

            DependencyService.Register<IPerfilDB, PerfilAutomovelDB>();
            DependencyService.Register<IDataStore<PerfilApi.Domain.Model.PerfilChave>, PerfilChaveDB>();

            DependencyService.Register<IDataStore<ConfiguracaoApp>, ConfiguracaoDB>();

            DependencyService.Register<IErrorService, ErrorService>();

            DependencyService.Register<IAnalyticsService, AnalyticsService>();

            DependencyService.Register<IFaleConoscoServices, FaleConoscoServices>();

            DependencyService.Register<IUsuarioServices, UsuarioServices>();

            DependencyService.Register<IRenovacaoServices, RenovacaoServices>();

            DependencyService.Register<IAtendimentoService, AtendimentoService>();

            // Registered with a prebuilt object, so every resolution of ICotacaoServices returns
            // this same CotacaoServices instance.
            DependencyService.RegisterSingleton<ICotacaoServices>(new CotacaoServices());

            DependencyService.Register<ICompraNavigation, CompraNavigation>();

            DependencyService.Register<IVeiculoServices, VeiculoServices>();

            DependencyService.Register<ICheckoutServices, CheckoutServices>();

            DependencyService.Register<IPerfilServices, PerfilServices>();

            DependencyService.Register<IChaveValorService, ChaveValorService>();
            
            DependencyService.Register<ICupomDescontoService, CupomDescontoService>();

        }
        /// <summary>
        /// Starts App Center with the Analytics and Crashes modules. Any exception from Start is
        /// discarded, so startup continues.
        /// </summary>
        protected override async void OnStart()
        {
            try
            {
                AppCenter.Start("android=YOUR_ANDROID_APPCENTER_SECRET;" + "ios=YOUR_IOS_APPCENTER_SECRET",
                    typeof(Analytics), typeof(Crashes));
            }
            catch (Exception) { }
        }
        
        /// <summary>
        /// Returns true only when both the width and the height reported by MainDisplayInfo fall
        /// below the thresholds. For example, 720x1280 is small, while 1080x1920 is not because
        /// 1080 &lt; 1080 is false, and 720x2400 is not because the height reaches the limit.
        /// </summary>
        public static bool IsASmallDevice()
        {
            int deviceSmallWidthThreshold = 1080;
            int deviceSmallHeghtThreshold = 1920;
            var displayInfo = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo;
            var width = displayInfo.Width;
            var height = displayInfo.Height;
            var isWidthSmallerThanTreshold = width < deviceSmallWidthThreshold;
            var isHeightSmallerThanTreshold = height < deviceSmallHeghtThreshold;
            return isWidthSmallerThanTreshold && isHeightSmallerThanTreshold;
        }

        /// <summary>
        /// Sleep and resume do no work, and the LiteDB handle opened by LiteDB stays open across
        /// both.
        /// </summary>
        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
