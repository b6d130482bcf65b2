/*
 * Loads profiles through the page's view model each time the page appears, or, when constructed
 * with the flag set, pushes the result page once instead. The constructor binds the page to a view
 * model that receives the page's Navigation. Appearance timing and button clicks are reported to
 * event and analytics services resolved through DependencyService. Exceptions are tracked and
 * swallowed, never rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels;
using SeguroApp.Views.Questions;
using SeguroApp.Services.Interfaces;

namespace SeguroApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cotacoes : ContentPage
    {
        readonly CotacoesViewModel viewModel;
        /// <summary>
        /// Not readonly because OnAppearing clears it after the single push, so returning to this
        /// page loads data instead of pushing again.
        /// </summary>
        bool goToResultadoCotacao;

        public Cotacoes(bool goToResultadoCotacao)
        {
            InitializeComponent();

            BindingContext = viewModel = new CotacoesViewModel(Navigation);

            this.goToResultadoCotacao = goToResultadoCotacao;
        }

        public async Task GetCotacoes()
        {
            try
            {
                loading.IsVisible = true;

                await viewModel.GetPerfis();
            }
            catch (Exception ex)
            { 
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
            finally
            {
                // The indicator is hidden even if GetPerfis throws; the exception is only
                // tracked, not rethrown.
                loading.IsVisible = false;
            }
        }

        protected override async void OnAppearing()
        {
            // Declared outside the try so the finally block can always report a time; if an
            // exception skips Stop, Elapsed still runs until it is read there.
            var timer = new Stopwatch();
            try
            {
                DependencyService.Get<IEventTracker>().SendEvent("entrou_em_cotacoes");
                base.OnAppearing();

                timer.Start();
                if (!goToResultadoCotacao)
                {
                    await GetCotacoes();
                }
                else
                {
                    await Navigation.PushAsync(new ResultadoCotacao());
                    // Cleared only after PushAsync completes; if the push throws, the flag stays
                    // set and the next appearance tries the push again.
                    goToResultadoCotacao = false;
                }
                timer.Stop();
            }
            catch (Exception ex)
            { 
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
            finally
            {
                DependencyService.Get<IAnalyticsService>().TrackInfo("Tempo Get Cotações", new Dictionary<string, string>
                { 
                    { "Tela", "Cotacoes" },
                    { "Evento", "OnAppearing" },
                    { "Tempo", timer.Elapsed.ToString(@"m\:ss\.fff")
                },
                });
             }
        }

        async void NovaCotacao_Clicked(object sender, EventArgs e)
        {
            try
            {
                DependencyService.Get<IEventTracker>().SendEvent("iniciou_preeenchimento_formulario");
                DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Nova Cotação", new Dictionary<string, string>
            {
                { "Tela", "CotacoesPage" },
                { "Evento", "AddItem_Clicked" }
            });

                // Any navigation failure is tracked with its own label rather than propagated,
                // since an async void handler has no caller to receive it.
                await Navigation.PushAsync(new TipoVeiculoPage());
            }
            catch (Exception ex)
            { 
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Clicou nova Cotação");
            }
        }
    }
}
