/*
 * Drives the page shown while an automatic quote runs on the server. ConectarHubCotacao connects
 * to the quote hub and subscribes NewMessageReceived, which keeps only messages carrying this
 * profile's Chave and turns each status into a progress fraction and status text. On the final
 * status it marks success, disconnects and refreshes the stored quotes. The constructor copies Id
 * and Chave from the profile and wires three commands for viewing results, leaving, or reporting a
 * problem.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Model.HttpResponses;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services;
using SeguroApp.Services.Interfaces;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
    internal class CalcularCotacaoPageViewModel : BaseViewModel
    {
        private Perfil perfil;
        private bool isSuccessResult;
        private bool isEnabledOK;
        private float loadResults;
        private string _messageStatusCotacao;
        private string _previsaoCotacao;
        private float progressvalue;

        /// <summary>
        /// Handle returned when NewMessageReceived is subscribed to the hub's message stream in
        /// ConectarHubCotacao.
        /// </summary>
        private IDisposable _messageSubscription;

        public bool IsSuccessResult
        {
            get { return isSuccessResult; }
            set { SetProperty(ref isSuccessResult, value); }
        }

        public bool IsEnabledOK
        {
            get { return isEnabledOK; }
            set { SetProperty(ref isEnabledOK, value); }
        }

        public float LoadResults
        {
            get { return loadResults; }
            set { SetProperty(ref loadResults, value); }
        }

        public string MessageStatusCotacao
        {
            get { return this._messageStatusCotacao; }
            set { SetProperty(ref this._messageStatusCotacao, value); }
        }

        public string PrevisaoCotacao
        {
            get { return this._previsaoCotacao; }
            set { SetProperty(ref this._previsaoCotacao, value); }
        }

        /// <summary>
        /// Unlike the other properties, this one compares and raises OnPropertyChanged itself. It
        /// holds a fraction from 0 to 1 that NewMessageReceived sets per stage; for example,
        /// Cotando gives 0.5.
        /// </summary>
        public float ProgressValue
        {
            get
            {
                return progressvalue;
            }
            set
            {
                if (this.progressvalue != value)
                {
                    this.progressvalue = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Set to true when connecting starts and back to false only when Finalizado arrives. As a
        /// plain auto-property, it raises no change notification.
        /// </summary>
        public bool CotacaoEmAndamento { get; set; }

        public long Id { get; set; }
        public Guid Chave { get; set; }

        public ICommand VerResultadosCommand { get; set; }
        public ICommand VisualizarDepoisCommand { get; set; }
        public ICommand RelatarProblemaCommand { get; set; }

        /// <summary>
        /// Chave, copied here, is the key that incoming hub messages are matched against. Id and
        /// Chave are also passed along to the results page and to the quote refresh.
        /// </summary>
        public CalcularCotacaoPageViewModel(Perfil perfil, INavigation navigation)
        {
            this.perfil = perfil;
            this.Id = perfil.Id;
            this.Chave = perfil.Chave;
            this.Navigation = navigation;

            VerResultadosCommand = new Command(async () => await VerResultados());
            VisualizarDepoisCommand = new Command(async () => await VisualizarDepois());
            RelatarProblemaCommand = new Command(async () => await RelatarProblema());
        }

        /// <summary>
        /// Records an analytics event, then hands an external link to the platform launcher. The
        /// link's query carries a two-line greeting text.
        /// </summary>
        private async Task RelatarProblema()
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou para Relatar um problema.");
            string textoRelatar = $@"Olá, {Environment.NewLine}Estou com problemas em minha cotação.";
            await Xamarin.Essentials.Launcher.OpenAsync(new Uri($"https://profile-service.example/api/GetWhatsApp?code=YOUR_FUNCTION_KEY&texto={textoRelatar}"));
        }

        /// <summary>
        /// Returns whatever FeatureToggle.CheckCotacaoOnLine reports.
        /// </summary>
        internal async Task<bool> CheckCotacaoOnLine()
        {
            return await FeatureToggle.CheckCotacaoOnLine();
        }

        /// <summary>
        /// The connection is awaited before the subscription is made. The status text is updated
        /// before and after connecting so the page shows each stage.
        /// </summary>
        internal async Task ConectarHubCotacao()
        {
            this.CotacaoEmAndamento = true;
            this.MessageStatusCotacao = "Conectando em nossos servidores..";
            await DependencyService.Get<ICotacaoServices>().Connect();
            
            this._messageSubscription = DependencyService.Get<ICotacaoServices>().NewMeussageReceived.Subscribe(NewMessageReceived);
            this.MessageStatusCotacao = "Conectado. Iniciando a cotação.";

            DependencyService.Get<IEventTracker>().SendEvent("comecou_cotacao_automatica");

            // The estimate window runs from three to thirty minutes after now. For example,
            // connecting at 14:00 shows 14:03 - 14:30.
            var agora = DateTimeOffset.Now;
            var previsaoInicio = agora.AddMinutes(3);
            var previsaoTermino = agora.AddMinutes(30);

            this.PrevisaoCotacao = $"🕒  Previsão término {previsaoInicio:HH:mm} - {previsaoTermino:HH:mm}";
        }

        /// <summary>
        /// Messages for any other Chave are ignored. A known stage sets a fixed progress value,
        /// then the server's StatusMessage becomes the displayed text. A status matching no branch
        /// leaves progress unchanged but still shows its message.
        /// </summary>
        private void NewMessageReceived(CotacaoStatusMessage cotacaoStatusMessage)
        {
            if (this.Chave == cotacaoStatusMessage.Chave)
            {
                if (cotacaoStatusMessage.Status == Status.Criando)
                {
                    this.ProgressValue = 0.1f;
                }
                else if (cotacaoStatusMessage.Status == Status.SolicitarViaSusep)
                {
                    this.ProgressValue = 0.3f;
                }
                else if (cotacaoStatusMessage.Status == Status.Cotando)
                {
                    this.ProgressValue = 0.5f;
                }
                else if (cotacaoStatusMessage.Status == Status.CriandoRelatorios)
                {
                    this.ProgressValue = 0.7f;
                }
                else if (cotacaoStatusMessage.Status == Status.RecuperandoResultados)
                {
                    this.ProgressValue = 0.9f;
                }
                else if (cotacaoStatusMessage.Status == Status.Finalizando)
                {
                    this.ProgressValue = 0.95f;
                }
                else if (cotacaoStatusMessage.Status == Status.Finalizado)
                {
                    // The final stage sets the ready state and returns early, so the server's
                    // StatusMessage never replaces the ready text.
                    this.ProgressValue = 1f;
                    MessageStatusCotacao = $"Sua cotação está pronta!";
                    this.IsBusy = false;
                    this.IsSuccessResult = true;
                    this.PrevisaoCotacao = $"🕒  Cotação Pronta.";

                    DependencyService.Get<IEventTracker>().SendEvent("terminou_cotacao_automatica");
                    // The hub is disconnected once the quote is done. The refresh below is started
                    // without being awaited because this handler is synchronous.
                    DependencyService.Get<ICotacaoServices>().Disconnect();
                    // The new quotes keep the profile's Chave, so the ones cached under it are fetched anew.
                    _ = DependencyService.Get<ICotacaoServices>().GetCotacoes(this.Id, this.Chave.ToString(), true);
                    this.CotacaoEmAndamento = false;
                    return;
                }

                MessageStatusCotacao = (cotacaoStatusMessage.StatusMessage);

            }

        }

        /// <summary>
        /// Logs the click, then publishes "AbrirTelaResultados" through MessagingCenter with the
        /// key as a string and the profile Id. Whichever subscriber listens for that message opens
        /// the results screen.
        /// </summary>
        async Task VerResultados()
        {

            try
            {
                DependencyService.Get<IEventTracker>().SendEvent("visualizou_resultados");

                DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em ver Resultados Formulário Cotação", new System.Collections.Generic.Dictionary<string, string>()
                    {
                        { "Tela", "FormularioAutoPageViewModel" },
                        { "Evento", "VerResultados" },

                    });

                // The tag is sent on the thread pool without being awaited, so its failures are
                // not caught by the surrounding catch.
                _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em ver Resultados", this.Id, this.Chave));

                var resultadoParaTelaResultados = new ResultadoCotacaoViewModel
                {
                    Chave = this.Chave.ToString(),
                    PerfilId = this.Id
                };

                MessagingCenter.Send<object, ResultadoCotacaoViewModel> (this, "AbrirTelaResultados", resultadoParaTelaResultados);
            }
            catch (Exception ex)
            {
                // Errors from tracking or from publishing the message are reported here instead of
                // reaching the command.
                DependencyService.Get<IErrorService>().TrackError(ex);
            }


        }

        /// <summary>
        /// Logs the click and pops the navigation stack back to its root. No hub disconnection
        /// happens on this path.
        /// </summary>
        async Task VisualizarDepois()
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em VisualizarDepois", new System.Collections.Generic.Dictionary<string, string>()
            {
                { "Tela", "FormularioAutoPageViewModel" },
                { "Evento", "VisualizarDepois" },

            });

            await Navigation.PopToRootAsync();
        }

    }
}
