/*
 * Code-behind for the app's home page: it binds a HomeViewModel, sends taps on product, help and
 * menu items to the matching pages or external links, and logs each action through the analytics
 * and event-tracker services. A loading overlay is shown while a tap is handled and hidden once
 * navigation returns. Two paths lead to quote results. One is a MessagingCenter message that opens
 * a results page above Home. The other is CheckOpenResult, run on each appearance, which opens the
 * quotes list when a ready-result key is waiting in the key-value store. Both paths delete that
 * key, so a key that has been handled is not found again.
 */
using SeguroApp.DataStore.Interfaces;
using SeguroApp.DependencyServices;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using SeguroApp.ViewModels.Pages;
using SeguroApp.Views;
using SeguroApp.Views.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {
        /// <summary>
        /// Guards CheckOpenResult against overlapping runs. It is set while a check is in progress
        /// and cleared in the finally block, so a second call that starts before the first finishes
        /// returns at once instead of pushing a second Cotacoes page.
        /// </summary>
        private bool verificandoResultado = false;
        public Home()
        {
            InitializeComponent();
            // The view model gets this page's Navigation, so it pushes pages onto the same stack.
            BindingContext = new SeguroApp.ViewModels.Pages.HomeViewModel(Navigation);
            NavigationPage.SetHasNavigationBar(this, false);
            Title = "Home";
            // The subscription lasts as long as the page. args carries the key and profile id that
            // the results page is built from.
            MessagingCenter.Subscribe<object, ResultadoCotacaoViewModel>(this, "AbrirTelaResultados", async (sender, args) =>
            {
                // Removing the pending key first means that if Home reappears during the pops
                // below, CheckOpenResult finds nothing and does not push the quotes list as well.
                DependencyService.Get<IChaveValorDB>().DeleteByKeyId("ChaveResultadoPronto");
                var resultadoPage = new ResultadoCotacao(args);
                // Closes the open modals (the menu, say) and pops back to this root page first, so
                // the results page always lands directly above Home, whatever stack was open when
                // the message arrived.
                while (Navigation.ModalStack.Count > 0)
                    await Navigation.PopModalAsync(false);
                await Navigation.PopToRootAsync(true);
                await Navigation.PushAsync(resultadoPage);
            });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            loading.IsVisible = false;
            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou na Home");
            DependencyService.Get<IEventTracker>().SendEvent("entrou_na_home");

            // Runs after the analytics calls, so a ready-result notification stored while the app
            // was elsewhere is handled each time Home shows.
            await CheckOpenResult();
        }

        /// <summary>
        /// Opens the quotes list. The overlay stays visible until PushAsync completes.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            loading.IsVisible = true;
            await Navigation.PushAsync(new Cotacoes(false));
            loading.IsVisible = false;
        }

        /// <summary>
        /// The tapped Frame's BindingContext tells which product was chosen. A null context, or a
        /// type with no case, falls through the switch, so only the overlay is toggled.
        /// </summary>
        private async void Servico_Tapped(object sender, EventArgs e)
        {
            loading.IsVisible = true;
            // This is a direct cast, so a sender that is not a Frame throws InvalidCastException.
            var view = (Frame)sender;
            var produtoServico = view.BindingContext as ProdutoServico;
            await BaseAnimation.ButtonEffect(view);

            switch (produtoServico?.TipoServico)
            {
                case ProdutoServicoEnum.CotacaoAuto:
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em Carro", new Dictionary<string, string>()
                    {
                        { "Tela", "Home" },
                        { "Evento", nameof(Servico_Tapped) },
                    });
                    DependencyService.Get<IEventTracker>().SendEvent("clicou_carros_na_home");
                    // The three vehicle cases differ only in their analytics labels and
                    // TipoVeiculo. Each starts the form with IsUber and IsTaxi false.
                    await Navigation.PushAsync(new FormularioAutoPage(new ConfiguracaoInicialPerfil() { IsUber = false, IsTaxi = false, TipoVeiculo = PerfilApi.Domain.Entities.Enums.TipoVeiculo.Carro }));
                    break;
                case ProdutoServicoEnum.CotacaoMoto:
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em Moto", new Dictionary<string, string>()
                    {
                        { "Tela", "Home" },
                        { "Evento", nameof(Servico_Tapped) },
                    });
                    DependencyService.Get<IEventTracker>().SendEvent("clicou_motos_na_home");
                    await Navigation.PushAsync(new FormularioAutoPage(new ConfiguracaoInicialPerfil() { IsUber = false, IsTaxi = false, TipoVeiculo = PerfilApi.Domain.Entities.Enums.TipoVeiculo.Moto }));
                    break;
                case ProdutoServicoEnum.CotacaoCaminhao:
                    DependencyService.Get<IEventTracker>().SendEvent("clicou_caminhoes_na_home");
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em Caminhão", new Dictionary<string, string>()
                    {
                        { "Tela", "Home" },
                        { "Evento", nameof(Servico_Tapped) },
                    });
                    await Navigation.PushAsync(new FormularioAutoPage(new ConfiguracaoInicialPerfil() { IsUber = false, IsTaxi = false, TipoVeiculo = PerfilApi.Domain.Entities.Enums.TipoVeiculo.Caminhao }));
                    break;
                // Test path: for each key/profile pair below, it writes a line to a file, opens
                // the results page for that pair, and pops it after a delay.
                case ProdutoServicoEnum.Teste:
                    var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.StorageWrite>();

                    if (status == PermissionStatus.Granted)
                    {
                        await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.StorageWrite>();
                    }

                    var cotacoes = new Dictionary<string, int>()
                    {
                        {
                            "f02c9b70-20b8-4847-9e3d-a5ccceaed794", 6966
                        }
                    };

                    foreach (var cotacao in cotacoes)
                    {
                        try
                        {
                            DependencyService.Get<IFileHelper>().WriteFile($"Chave:{cotacao.Key} | PerfilId:{cotacao.Value}");
                            await Navigation.PushAsync(new ResultadoCotacao(new ResultadoCotacaoViewModel { Chave = cotacao.Key, PerfilId = cotacao.Value }));
                            // ContinueWith schedules PopAsync once the 5000 ms delay ends.
                            await Task.Delay(5000).ContinueWith(t => Navigation.PopAsync());
                        }
                        catch (Exception ex)
                        {
                            // An error for one pair is logged, and the loop moves on to the next
                            // pair.
                            DependencyService.Get<IErrorService>().TrackError(ex, "Não houve crash para o cliente");
                        }
                    }

                    break;
            }

            loading.IsVisible = false;
        }


        /// <summary>
        /// The finally block hides the overlay whether the navigation succeeds or throws. Errors
        /// are only logged, never rethrown.
        /// </summary>
        private async void Ajuda_Tapped(object sender, EventArgs e)
        {
            try
            {
                loading.IsVisible = true;
                var view = (Frame)sender;
                var ajuda = view.BindingContext as SeguroApp.ViewModels.Pages.Ajuda;

                switch (ajuda?.TipoAjuda)
                {
                    case TipoAjuda.AtendimentoOnLine:
                        DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou para falar com corretor on-line");
                        // The message text goes into the query string passed to the external
                        // launcher, with a line break after the greeting.
                        var message = $"Olá, {Environment.NewLine}Gostaria de conversar com um corretor on-line.";
                        await Launcher.OpenAsync(new Uri($"https://cotacao-api.example/api/GetWhatsApp?code=FUNCTION_KEY_PLACEHOLDER&texto={message}"));
                        break;
                    case TipoAjuda.FaleConosco:
                        DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Fale Conosco");
                        // The three web pages open as modals in WebViewPage, while the chat option
                        // leaves the app through Launcher.
                        await Navigation.PushModalAsync(new WebViewPage("https://forms.office.com/Pages/ResponsePage.aspx?id=FORM_ID_PLACEHOLDER"));
                        break;
                    case TipoAjuda.TermosDeUso:
                        DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Termos de Uso");
                        await Navigation.PushModalAsync(new WebViewPage("https://portal.example/Home/TermosDeUso"));
                        break;
                    case TipoAjuda.PoliticaDePrivacidade:
                        DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Políticas de Privacidade");
                        await Navigation.PushModalAsync(new WebViewPage("https://portal.example/Home/PoliticaPrivacidade"));
                        break;
                }

                // The press animation plays only after the chosen page or link has opened.
                await BaseAnimation.ButtonEffect(view);
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Não houve crash para o cliente");
            }
            finally
            {
                loading.IsVisible = false;
            }
        }

        /// <summary>
        /// Looks up the ready-result key. When one exists, it logs the visit, opens the quotes list
        /// with true, deletes the key, and reports the click with the stored value parsed as a
        /// GUID.
        /// </summary>
        internal async Task CheckOpenResult()
        {
            if (this.verificandoResultado)
                return;
            verificandoResultado = true;

            try
            {
                // In this null-conditional chain, a missing service or an empty lookup yields
                // null, and nothing else happens.
                var notificacaoResultadoPronto = DependencyService.Get<IChaveValorDB>()?.GetByKeyId("ChaveResultadoPronto")?.FirstOrDefault();
                if (notificacaoResultadoPronto != null)
                {
                    //Analytics
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Navegou por push em ver Resultados", new Dictionary<string, string>() {
                        { "Tela", nameof(Home) },
                        { "Evento", nameof(OnAppearing) }
                    });

                    await Navigation.PushAsync(new Cotacoes(true));
                    // The key is deleted only after the push completes. If the push throws, the
                    // catch swallows the error and the key stays for the next appearance.
                    DependencyService.Get<IChaveValorDB>().DeleteByKeyId("ChaveResultadoPronto");
					// Both reports run on background tasks that are not awaited, so the method
					// returns without waiting for them, and their failures do not reach the catch
					// below.
					Task.Run(() => {
						return DependencyService.Get<IAnalyticsService>().SendTag("Clicou em ver Resultados", Guid.Parse(notificacaoResultadoPronto.Value));
					});
					Task.Run(() => {
						return DependencyService.Get<IAnalyticsService>().TrackMetricaConversao(new MetricaConversao("Clicou em ver Resultados", Guid.Parse(notificacaoResultadoPronto.Value), DateTime.Now));
					});
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Cleared in every case, so a later appearance can check again.
                verificandoResultado = false;
            }
        }

        /// <summary>
        /// Pushes the quotes list wrapped in its own NavigationPage, passing false just as the tap
        /// handler does.
        /// </summary>
        internal async Task GoToCotacoes()
        {
            await Navigation.PushAsync(new NavigationPage(new Cotacoes(false)));
        }

        private async void MenuHamburguer_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou no Menu Hamburguer", new Dictionary<string, string>() {
                { "Tela", nameof(Home) },
                { "Evento", nameof(MenuHamburguer_Tapped) }
            });
            // The press effect plays on the menu icon before the overlay appears. The menu then
            // opens as a modal NavigationPage with a white background.
            await BaseAnimation.ButtonEffect((Image)sender);
			loading.IsVisible = true;

			await Navigation.PushModalAsync(new NavigationPage(new MenuHamburguerPage()
			{
				BackgroundColor = Color.White
			}));

			// Hidden once the modal push returns.
			loading.IsVisible = false;

		}

	}
}
