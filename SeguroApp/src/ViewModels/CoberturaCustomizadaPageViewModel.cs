/*
 * Backs a page where the user customises an insurance quote's coverage and then follows the quote
 * as it is processed. Coverage amounts are whole numbers in units of R$ 10.000; each setter also
 * rebuilds a display string. Four option lists (reduced deductible, glass, rental car, assistance)
 * are loaded into collections, and the selected item of each is kept separately.
 * SalvarCalculoCustomizado sends all choices as one Cobertura, and ConectarHubCotacao subscribes
 * to status messages that drive ProgressValue until the quote is processed. Step navigation is
 * handed to the OnNextStep and OnPreviousStep handlers, which the view attaches.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Model;
using PerfilApi.Domain.Model.HttpResponses;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.PlatformConfiguration;

namespace SeguroApp.ViewModels
{
    public class CoberturaCustomizadaPageViewModel : BaseViewModel
    {
        #region "Events"

        /// <summary>
        /// Raised by NextStep; when a handler is attached, its result is awaited before NextStep
        /// completes.
        /// </summary>
        public event OnNextStep OnNextStep;
        public event OnPreviousStep OnPreviousStep;
        /// <summary>
        /// Raised only by GoBackToMainPage, which awaits the handler's result.
        /// </summary>
        public event GoBackToMain GoBackToMain;

        #endregion

        #region "Bindings"

        /// <summary>
        /// Backing field for ProgressValue; NewMessageReceived sets it to fractions from 0.1 up to
        /// 1.
        /// </summary>
        private float progressvalue;

        private int actualStep = 0;
        public int ActualStep
        {
            get => actualStep;
            set => SetProperty(ref actualStep, value);
        }

        private int maxStep = 0;
        public int MaxStep
        {
            get => maxStep;
            set => SetProperty(ref maxStep, value);
        }

        private string totalStepsToComplete = string.Empty;
        public string TotalStepsToComplete
        {
            get => totalStepsToComplete;
            set => SetProperty(ref totalStepsToComplete, value);
        }

        private string previousSource = string.Empty;
        public string PreviousSource
        {
            get => previousSource;
            set => SetProperty(ref previousSource, value);
        }

        private string nextText = string.Empty;
        public string NextText
        {
            get => nextText;
            set => SetProperty(ref nextText, value);
        }

        private bool showNextButton = true;
        public bool ShowNextButton
        {
            get => showNextButton;
            set => SetProperty(ref showNextButton, value);
        }


        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, so repeated status messages
        /// with the same stage do not refresh the binding.
        /// </summary>
        public float ProgressValue
        {
            get => progressvalue;
            set
            {
                if (progressvalue != value)
                {
                    progressvalue = value;
                    OnPropertyChanged();
                }
            }
        }

        public ICommand NextCommand { get; set; }
        public ICommand PreviousCommand { get; set; }
        public ICommand VoltarCommand { get; set; }
        public ICommand FiltrarCommand { get; set; }
        public ICommand VerResultadosCommand { get; set; }
        public ICommand VisualizarDepoisCommand { get; set; }
        public ICommand RelatarProblemaCommand { get; set; }
        /// <summary>
        /// Exposed for binding only; nothing else in this class reads or writes it.
        /// </summary>
        public bool _franquiaIsChecked;
        public bool FranquiaIsChecked
        {
            get => _franquiaIsChecked;
            set => SetProperty(ref _franquiaIsChecked, value);
        }

        /// <summary>
        /// Each holds an amount in units of R$ 10.000. For example, 5 is shown as "R$ 50.000,00"
        /// and is sent as 50000 by SalvarCalculoCustomizado.
        /// </summary>
        public int _danosMateriais;
        public int _danosCorporais;
        public int _danosMorais;
        public int _acidentePessoalPassageiro;

        /// <summary>
        /// The display text is rebuilt on every set, even when SetProperty found no change. For a
        /// value of 5, the text is 5 * 10 = 50 followed by ".000,00", giving " Danos Materiais: R$
        /// 50.000,00".
        /// </summary>
        public int DanosMateriais
        {
            get { return _danosMateriais; }
            set {
                SetProperty(ref _danosMateriais, value);
                DanosMateriaisFormated = $" Danos Materiais: R$ {_danosMateriais*10}.000,00";
            }
        }

        public int DanosCorporais
        {
            get { return _danosCorporais; }
            set {
                SetProperty(ref _danosCorporais, value);
                DanosCorporaisFormated = $" Danos Corporais: R$ {_danosCorporais * 10}.000,00";
            }
        }

        public int DanosMorais
        {
            get { return _danosMorais; }
            set {
                SetProperty(ref _danosMorais, value);
                DanosMoraisFormated = $" Danos Morais: R$ {_danosMorais * 10}.000,00";
            }
        }

        /// <summary>
        /// Sent as MorteInvalidez when the coverage is saved; the display text uses the same
        /// times-ten formatting as the other amounts.
        /// </summary>
        public int AcidentePessoalPassageiro
        {
            get { return _acidentePessoalPassageiro; }
            set
            {
                SetProperty(ref _acidentePessoalPassageiro, value);
                AcidentePessoalPassageiroFormated = $" Acidentes Pessoais por Passageiro: R$ {_acidentePessoalPassageiro * 10}.000,00";
            }
        }

        /// <summary>
        /// Written only by the setters of the matching integer amounts, so they follow those
        /// amounts and are not meant to be set on their own.
        /// </summary>
        public string _danosMateriaisFormated;
        public string _danosCorporaisFormated;
        public string _danosMoraisFormated;
        public string _acidentePessoalPassageiroFormated;

        public string DanosMateriaisFormated
        {
            get => _danosMateriaisFormated;
            set 
            {
                SetProperty(ref _danosMateriaisFormated, value);
            }
        }
        public string DanosCorporaisFormated
        {
            get => _danosCorporaisFormated;
            set
            {
                SetProperty(ref _danosCorporaisFormated, value);
            }
        }
        public string DanosMoraisFormated
        {
            get => _danosMoraisFormated;
            set
            {
                SetProperty(ref _danosMoraisFormated, value);
            }
        }
        public string AcidentePessoalPassageiroFormated
        {
            get => _acidentePessoalPassageiroFormated;
            set
            {
                SetProperty(ref _acidentePessoalPassageiroFormated, value);
            }
        }
        /// <summary>
        /// Each selection pairs with an Opcoes collection filled by the matching GetOpcoes method.
        /// The selection lives outside the collection, so it survives the Clear and reload, and it
        /// stays null until the view sets it.
        /// </summary>
        private ChaveValorViewModel _franquiaReduzida;
        public ObservableCollection<ChaveValorViewModel> OpcoesFranquiaReduzida { get; set; }
        public ChaveValorViewModel FranquiaReduzida
        {
            get => _franquiaReduzida;
            set => SetProperty(ref _franquiaReduzida, value);
        }


        private ChaveValorViewModel _vidros;
        public ObservableCollection<ChaveValorViewModel> OpcoesVidros { get; set; }
        public ChaveValorViewModel Vidros
        {
            get => _vidros;
            set => SetProperty(ref _vidros, value);
        }


        private ChaveValorViewModel _carroReserva;
        public ObservableCollection<ChaveValorViewModel> OpcoesCarroReserva { get; set; }
        public ChaveValorViewModel CarroReserva
        {
            get => _carroReserva;
            set => SetProperty(ref _carroReserva, value);
        }


        private ChaveValorViewModel _assistencia;
        public ObservableCollection<ChaveValorViewModel> OpcoesAssistencia { get; set; }
        public ChaveValorViewModel Assistencia
        {
            get => _assistencia;
            set => SetProperty(ref _assistencia, value);
        }


        /// <summary>
        /// Status text shown to the user; set by ConectarHubCotacao and then replaced by each
        /// matching status message.
        /// </summary>
        private string _messageStatusCotacao;
        public string MessageStatusCotacao
        {
            get => _messageStatusCotacao;
            set => SetProperty(ref _messageStatusCotacao, value);
        }

        /// <summary>
        /// Becomes true only when a Processado message for this chave arrives.
        /// </summary>
        private bool isSuccessResult;
        public bool IsSuccessResult
        {
            get => isSuccessResult;
            set => SetProperty(ref isSuccessResult, value);
        }

        private bool isEnabledOK;
        public bool IsEnabledOK
        {
            get => isEnabledOK;
            set => SetProperty(ref isEnabledOK, value);
        }

        /// <summary>
        /// Set only when processing finishes; before that it keeps whatever the view or caller put
        /// there.
        /// </summary>
        private string _previsaoCotacao;

        public string PrevisaoCotacao
        {
            get => _previsaoCotacao;
            set => SetProperty(ref _previsaoCotacao, value);
        }
        /// <summary>
        /// Both come from the constructor. chave filters incoming status messages, and both are
        /// sent with the saved coverage and the results navigation.
        /// </summary>
        private long perfilId { get; set; }
        private Guid chave { get; set; }

        #endregion

        /// <summary>
        /// The defaults give R$ 50.000 each for material and bodily damage and zero for moral
        /// damage and passenger accidents. The option collections start empty and are filled only
        /// when a GetOpcoes method is called.
        /// </summary>
        public CoberturaCustomizadaPageViewModel(INavigation navigation,long perfilId, Guid chave)
        {

            Navigation = navigation;
            VoltarCommand = new Command(async () => await Voltar());
            FiltrarCommand = new Command(async () => await CustomizarCalculo());
            NextCommand = new Command(async () => await NextStep());
            PreviousCommand = new Command(async () => await PreviousStep());
            VerResultadosCommand = new Command(async () => await VerResultados());
            VisualizarDepoisCommand = new Command(async () => await VisualizarDepois());
            RelatarProblemaCommand = new Command(async () => await RelatarProblema());
            this.perfilId = perfilId;
            this.chave = chave;
            DanosMateriais = 5;
            DanosCorporais = 5;
            DanosMorais = 0;
            AcidentePessoalPassageiro = 0;

            OpcoesFranquiaReduzida = new ObservableCollection<ChaveValorViewModel>();
            OpcoesVidros = new ObservableCollection<ChaveValorViewModel>();
            OpcoesCarroReserva = new ObservableCollection<ChaveValorViewModel>();
            OpcoesAssistencia = new ObservableCollection<ChaveValorViewModel>();
        }

        /// <summary>
        /// Logs the click, then opens an external link through Launcher, appending a fixed greeting
        /// to the query string.
        /// </summary>
        private async Task RelatarProblema()
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou para Relatar um problema.");
            var message = "Olá, " + Environment.NewLine + "Estou com problemas em minha cotação.";
            await Launcher.OpenAsync(new Uri("https://support-api.example/api/GetWhatsApp?code=YOUR_FUNCTION_KEY&texto=" + message));
        }

        /// <summary>
        /// Closes this modal without navigating to results; only an analytics event is recorded.
        /// </summary>
        private async Task VisualizarDepois()
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo($"Clicou em VisualizarDepois",
                     new Dictionary<string, string> { { "Tela", nameof(FormularioAutoPageViewModel) }, { "Evento", "VisualizarDepois" } });
            await Navigation.PopModalAsync(true);
        }

        /// <summary>
        /// Analytics calls and navigation share one try block, so any failure is sent to the error
        /// service and is not rethrown to the command.
        /// </summary>
        private async Task VerResultados()
        {
            try
            {
                DependencyService.Get<IEventTracker>().SendEvent("visualizou_resultados_customizados");
                DependencyService.Get<IAnalyticsService>().TrackInfo($"Clicou em ver Resultados Customização",
                     new Dictionary<string, string> { { "Tela", nameof(CoberturaCustomizadaPageViewModel) }, { "Evento", "VerResultados" } });
                // SendTag runs on the thread pool and is not awaited, so it neither delays
                // navigation nor reports errors here.
                _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em ver Resultados", perfilId, chave));

                // The modal is popped before pushing, so ResultadoCotacao lands on the underlying
                // navigation stack (the open modal's, else the main page's), not through the popped
                // page. It receives chave as a string together with perfilId.
                await Navigation.PopModalAsync(true);
                var mainPage = Application.Current.MainPage;
                await (mainPage.Navigation.ModalStack.LastOrDefault() ?? mainPage).Navigation.PushAsync(new Views.Pages.ResultadoCotacao(new ResultadoCotacaoViewModel { Chave = chave.ToString(), PerfilId = perfilId }));

            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, null);
            }
        }

        /// <summary>
        /// Closes the modal with animation; it changes no state.
        /// </summary>
        private async Task Voltar()
        {
            await Navigation.PopModalAsync(true);
        }

        /// <summary>
        /// Bound to FiltrarCommand but only closes the modal; it does not call
        /// SalvarCalculoCustomizado.
        /// </summary>
        private async Task CustomizarCalculo()
        {
            await Navigation.PopModalAsync(true);
        }        
        
        /// <summary>
        /// Awaits the GoBackToMain handler's result directly, unlike PreviousStep and NextStep,
        /// which check for null first.
        /// </summary>
        private async Task GoBackToMainPage()
        {
            await GoBackToMain?.Invoke();
        }

        /// <summary>
        /// PreviousStep and NextStep complete at once when no handler is attached. A null result is
        /// not awaited, because awaiting a null Task fails.
        /// </summary>
        internal async Task PreviousStep()
        {
            var task = OnPreviousStep?.Invoke();
            if (task != null)
                await task;
        }

        internal async Task NextStep()
        {
            var task = OnNextStep?.Invoke();
            if (task != null)
                await task;
        }

        /// <summary>
        /// Shares the IsBusy gate with the other loaders, so a call made while any of them runs
        /// returns at once without loading. The two options are fixed, and no service is called. If
        /// FranquiaReduzida is null, neither option is marked selected.
        /// </summary>
        internal async Task GetOpcoesFranquiaReduzida()
        {

            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                OpcoesFranquiaReduzida.Clear();
                OpcoesFranquiaReduzida.Add(new ChaveValorViewModel(new ChaveValor { Key = "sim", Value = "SIM" })
                { IsSelected = FranquiaReduzida?.Key == "sim" });

                OpcoesFranquiaReduzida.Add(new ChaveValorViewModel(new ChaveValor { Key = "nao", Value = "NÃO" })
                { IsSelected = FranquiaReduzida?.Key == "nao" });

                // Keeps the method asynchronous like the other loaders; the list is already
                // complete at this point.
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesFranquiaReduzida");

            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The collection is cleared before the fetch, so a failed fetch leaves it empty. The error
        /// is tracked and not rethrown.
        /// </summary>
        internal async Task GetOpcoesVidros()
        {

            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                OpcoesVidros.Clear();
                var lista = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("Vidros", false);
                // Ordering by a boolean in descending order moves the currently selected key to
                // the front, because true sorts above false. The sort is stable, so the other
                // items keep the service's order; for keys A, B, C with B selected, the result is
                // B, A, C.
                foreach (var item in lista.OrderByDescending(x => x.Key == Vidros?.Key))
                {
                    OpcoesVidros.Add(new ChaveValorViewModel(item) { IsSelected = Vidros?.Key == item.Key });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando os Opcoes Vidros");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same pattern as GetOpcoesVidros, using the "Assistencia" configuration key and the
        /// Assistencia selection.
        /// </summary>
        internal async Task GetOpcoesAssistencia()
        {

            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                OpcoesAssistencia.Clear();
                var lista = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("Assistencia", false);
                foreach (var item in lista.OrderByDescending(x => x.Key == Assistencia?.Key))
                {
                    OpcoesAssistencia.Add(new ChaveValorViewModel(item) { IsSelected = Assistencia?.Key == item.Key });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando os Opcoes Assistencia");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same pattern as GetOpcoesVidros, using the "CarroReserva" configuration key and the
        /// CarroReserva selection.
        /// </summary>
        internal async Task GetOpcoesCarroReserva()
        {

            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                OpcoesCarroReserva.Clear();
                var lista = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("CarroReserva", false);
                foreach (var item in lista.OrderByDescending(x => x.Key == CarroReserva?.Key))
                {
                    OpcoesCarroReserva.Add(new ChaveValorViewModel(item) { IsSelected = CarroReserva?.Key == item.Key });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando os Opcoes Carro Reserva");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Only forwards to FeatureToggle; the result tells callers whether the online quotation
        /// flow is available.
        /// </summary>
        internal async Task<bool> CheckCotacaoOnLine()
        {
            return await FeatureToggle.CheckCotacaoOnLine();
        }

        /// <summary>
        /// Connect is awaited before subscribing, and the subscription is kept in
        /// _messageSubscription. Exceptions from connecting propagate to the caller, and
        /// MessageStatusCotacao then keeps the "connecting" text.
        /// </summary>
        internal async Task ConectarHubCotacao()
        {

            MessageStatusCotacao = "Conectando em nossos servidores..";
            await DependencyService.Get<ICotacaoServices>().Connect();

            _messageSubscription = DependencyService.Get<ICotacaoServices>().NewMeussageReceived
                .Subscribe(NewMessageReceived);

            MessageStatusCotacao = "Conectado. Iniciando a cotação.";
        }

        /// <summary>
        /// Cleared here only when a Processado message arrives; this class never sets it to true.
        /// </summary>
        public bool CotacaoEmAndamento { get; set; }
        IDisposable _messageSubscription;

        /// <summary>
        /// Messages for any other chave are ignored. Each known stage moves ProgressValue forward,
        /// from 0.1 for populating to 0.95 for download complete. For every status except
        /// Processado, the server's StatusMessage then replaces MessageStatusCotacao. Statuses not
        /// listed still update the text but leave the progress unchanged.
        /// </summary>
        private void NewMessageReceived(CotacaoStatusMessage cotacaoStatusMessage)
        {

            if (chave == cotacaoStatusMessage.Chave)
            {

                if (cotacaoStatusMessage.Status == Status.PopulandoCotacaoCustomizada)
                {
                    ProgressValue = 0.1f;
                }
                else if (cotacaoStatusMessage.Status == Status.SalvandoCotacaoCustomizada)
                {
                    ProgressValue = 0.3f;
                }
                else if (cotacaoStatusMessage.Status == Status.ConsultandoCotacaoCustomizada)
                {
                    ProgressValue = 0.5f;
                }
                else if (cotacaoStatusMessage.Status == Status.ObtendoExcelCustomizada)
                {
                    ProgressValue = 0.7f;
                }
                else if (cotacaoStatusMessage.Status == Status.CotacaoClienteCompleta)
                {
                    ProgressValue = 0.9f;
                }
                else if (cotacaoStatusMessage.Status == Status.DownloadCotacaoCompleta)
                {
                    ProgressValue = 0.95f;
                }
                else if (cotacaoStatusMessage.Status == Status.Processado)
                {
                    // Processado ends the flow: progress reaches 1, the busy flag is cleared, the
                    // hub is disconnected, and the early return keeps the "ready" text from being
                    // overwritten by the message's own text.
                    ProgressValue = 1;
                    MessageStatusCotacao = "Sua cotação está pronta!";
                    IsBusy = false;
                    IsSuccessResult = true;
                    PrevisaoCotacao = "🕒  Cotação Pronta.";
                    DependencyService.Get<ICotacaoServices>().Disconnect();
                    // The new quotes keep the profile's Chave, so the ones cached under it are fetched anew.
                    _ = DependencyService.Get<ICotacaoServices>().GetCotacoes(perfilId, chave.ToString(), true);
                    CotacaoEmAndamento = false;

                    return;
                }

                MessageStatusCotacao = cotacaoStatusMessage.StatusMessage;
            }
        }

        internal async Task SalvarCalculoCustomizado()
        {
            try
            {
                // Each integer amount is multiplied by 10000 to get reais, matching the display
                // text; for example, DanosCorporais 5 becomes 50000. Blindagem, Carroceria,
                // Equipamento and KitGas are always 0, and TipoCobertura always has key "0". All
                // four selections must be set before this runs, since GetChaveValor is called on
                // each of them.
                var cobertura = new Cobertura
                {
                    PerfilId = perfilId
                  ,
                    Chave = chave
                  ,
                    Assistencia = Assistencia.GetChaveValor()
                  ,
                    Blindagem = 0
                  ,
                    Carroceria = 0
                  ,
                    CarroReserva = CarroReserva.GetChaveValor()
                  ,
                    DanosCorporais = DanosCorporais * 10000
                  ,
                    DanosMateriais = DanosMateriais * 10000
                  ,
                    DanosMorais = DanosMorais * 10000
                  ,
                    MorteInvalidez = AcidentePessoalPassageiro * 10000
                  ,
                    Equipamento = 0
                  ,
                    TipoCobertura = new ChaveValor { Key = "0" }
                  ,
                    KitGas = 0
                  ,
                    Vidros = Vidros.GetChaveValor()
                  ,
                    TipoFranquia = FranquiaReduzida.GetChaveValor()
                };

                // Sends the assembled coverage for this profile; the caller sees any failure
                // through the rethrow below.
                await DependencyService.Get<IPerfilServices>().PostCoberturaCustomizada(cobertura);

            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro salvando calculos customizados.");
                // Rethrows after tracking so the caller can stop its flow, for example not
                // starting the quotation, when saving fails.
                throw;
            }
        }
    }
}
