/*
 * Runs a multi-step vehicle insurance quote form. A parent view model owns five section view
 * models (vehicle, insured, main driver, insurance, truck) and raises step navigation as events
 * that the page handles. Each Save method rebuilds one section from its view model, writes it to
 * the local profile store under Id and, if CheckInternet confirms a connection, posts it to the
 * profile service. A profile must exist before any save: GetFormularioVeiculoNaoTerminado either
 * restores Id and Chave from an unfinished profile or creates one through GerarNovoPerfil.
 * ConectarHubCotacao subscribes to quote status messages, which NewMessageReceived turns into
 * progress for the matching Chave, and Dispose detaches events, child view models and that
 * subscription.
 */
using Microsoft.AppCenter;
using OneSignalSDK.Xamarin;
using PerfilApi.Domain.DTO;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Extensions;
using PerfilApi.Domain.Model;
using Perfil = PerfilApi.Domain.Entities.Perfil;
using Usuario = PerfilApi.Domain.Entities.Usuario;
using PerfilApi.Domain.Model.HttpResponses;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Models;
using SeguroApp.Services;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios.Auto;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using TipoVeiculo = PerfilApi.Domain.Entities.Enums.TipoVeiculo;
using TipoPlataforma = PerfilApi.Domain.Entities.Enums.TipoPlataforma;

namespace SeguroApp.ViewModels.Formularios
{
    public class FormularioAutoPageViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Current step index of the form; SetCacheForm stores it in the form cache together with
        /// the group, so the form can later be resumed at this step.
        /// </summary>
        public int ActualStep = 0;
        public int MaxStep = 0;
        /// <summary>
        /// The page subscribes to these to move between steps. NextStep, PreviousStep and
        /// GoBackToMainPage await the delegates, so the handlers return a Task.
        /// </summary>
        public event OnNextStep OnNextStep;
        public event OnPreviousStep OnPreviousStep;
        /// <summary>
        /// Raised by GoBackToMainPage, which relays the vehicle view model's event, and by
        /// CheckInternet when the user gives up on a missing connection.
        /// </summary>
        public event GoBackToMain GoBackToMain;

        /// <summary>
        /// Bound from the page; the constructor creates each one as a Command that awaits the
        /// matching private method.
        /// </summary>
        public ICommand NextCommand { get; set; }
        public ICommand VerResultadosCommand { get; set; }
        public ICommand VisualizarDepoisCommand { get; set; }
        public ICommand PreviousCommand { get; set; }
        public ICommand RelatarProblemaCommand { get; set; }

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
        /// Written by hand instead of with SetProperty, but with the same rule: a notification is
        /// raised only when the value changes. Repeated status messages at the same stage therefore
        /// do not re-notify. NewMessageReceived keeps it within 0 to 1.
        /// </summary>
        private float progressvalue;
        public float ProgressValue
        {
            get => progressvalue;
            set
            {
                if (progressvalue != value)
                {
                    progressvalue = value;
                    OnPropertyChanged(nameof(ProgressValue));
                }
            }
        }

        private VeiculoViewModel veiculoViewModel;
        public VeiculoViewModel VeiculoViewModel { get => veiculoViewModel; set => SetProperty(ref veiculoViewModel, value); }

        private SeguradoViewModel seguradoViewModel;
        public SeguradoViewModel SeguradoViewModel { get => seguradoViewModel; set => SetProperty(ref seguradoViewModel, value); }

        private CondutorPrincipalViewModel condutorPrincipalViewModel;
        public CondutorPrincipalViewModel CondutorPrincipalViewModel { get => condutorPrincipalViewModel; set => SetProperty(ref condutorPrincipalViewModel, value); }

        private SeguroViewModel seguroViewModel;
        public SeguroViewModel SeguroViewModel { get => seguroViewModel; set => SetProperty(ref seguroViewModel, value); }

        private CaminhaoViewModel caminhaoViewModel;
        public CaminhaoViewModel CaminhaoViewModel { get => caminhaoViewModel; set => SetProperty(ref caminhaoViewModel, value); }



        /// <summary>
        /// Filter options shown at the start of the form. The constructor creates the collection
        /// empty and GetOpcoesFiltro fills it once.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesFiltroInicial { get; set; }
        /// <summary>
        /// Local profile store keyed by Id. Every Save method and AtualizaPerfil reads the record
        /// with GetById and writes it back with Update.
        /// </summary>
        private IPerfilDB perfilAutomovelDB;

        /// <summary>
        /// Set to true only when a Finalizada status arrives for this profile.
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

        private float loadResults = 0f;
        public float LoadResults
        {
            get => loadResults;
            set => SetProperty(ref loadResults, value);
        }

        /// <summary>
        /// Progress text shown while a quote runs. ConectarHubCotacao sets it first, and then each
        /// status message for this Chave replaces it.
        /// </summary>
        private string _messageStatusCotacao;
        public string MessageStatusCotacao
        {
            get => _messageStatusCotacao;
            set => SetProperty(ref _messageStatusCotacao, value);

        }

        private string _previsaoCotacao;
        public string PrevisaoCotacao
        {
            get => _previsaoCotacao;
            set => SetProperty(ref _previsaoCotacao, value);

        }
        /// <summary>
        /// Id and Chave identify the profile being filled. An Id of 0 means no profile exists yet:
        /// GerarNovoPerfil posts a new one only then, and SetCacheForm does nothing. Chave filters
        /// incoming status messages and is sent to the results screen.
        /// </summary>
        public long Id { get; set; }
        public Guid Chave { get; set; }

        /// <summary>
        /// True from the moment ConectarHubCotacao starts until a Finalizada message is handled.
        /// </summary>
        public bool CotacaoEmAndamento { get; set; }

        public TipoVeiculo TipoVeiculo { get; set; }
        public bool SomenteSeguradoUsaVeiculo { get; set; }
        /// <summary>
        /// Handle returned by Subscribe in ConectarHubCotacao. Dispose releases it so
        /// NewMessageReceived stops being called.
        /// </summary>
        private IDisposable _messageSubscription;

        /// <summary>
        /// TipoVeiculo comes from the initial configuration and is also passed to the vehicle view
        /// model. The vehicle view model's GoBackToMain and OnPreviousStep are forwarded to this
        /// class's own handlers and unsubscribed again in Dispose. NextCommand receives the
        /// CanExecute lambda, so the Next button reads IsBusy when the command is asked whether it
        /// can run.
        /// </summary>
        public FormularioAutoPageViewModel(INavigation navigation, ConfiguracaoInicialPerfil configuracaoInicialPerfil, IPerfilDB perfilAutomovelDB, IDataStore<Usuario> usuarioDB)
        {
            TipoVeiculo = configuracaoInicialPerfil.TipoVeiculo;
            Navigation = navigation;
            this.perfilAutomovelDB = perfilAutomovelDB;
            NextCommand = new Command(async () => await NextStep(), CanExecute());
            VerResultadosCommand = new Command(async () => await VerResultados());
            VisualizarDepoisCommand = new Command(async () => await VisualizarDepois());
            PreviousCommand = new Command(async () => await PreviousStep());
            RelatarProblemaCommand = new Command(async () => await RelatarProblema());

            VeiculoViewModel = new VeiculoViewModel(navigation, configuracaoInicialPerfil.TipoVeiculo, DependencyService.Get<IVeiculoServices>());
            SeguradoViewModel = new SeguradoViewModel(navigation, usuarioDB);
            CondutorPrincipalViewModel= new CondutorPrincipalViewModel(navigation);
            SeguroViewModel = new SeguroViewModel(navigation); 
            CaminhaoViewModel = new CaminhaoViewModel(navigation);

            OpcoesFiltroInicial = new ObservableCollection<ChaveValorViewModel>();
            VeiculoViewModel.GoBackToMain += GoBackToMainPage;
            VeiculoViewModel.OnPreviousStep += PreviousStep;
        }

        /// <summary>
        /// Logs the click and builds a two-line greeting with Environment.NewLine. It then asks the
        /// device launcher to open an external address that carries that text in its texto query
        /// parameter.
        /// </summary>
        private async Task RelatarProblema()
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou para Relatar um problema.");
            string textoRelatar = $@"Olá, {Environment.NewLine}Estou com problemas em minha cotação.";
            await Launcher.OpenAsync(new Uri($"https://profile-service.example/api/GetWhatsApp?code=YOUR_FUNCTION_KEY&texto={textoRelatar}"));
        }

        /// <summary>
        /// Logs the click, then pops the whole navigation stack back to the root page, leaving the
        /// form. The profile saved so far stays in the local store.
        /// </summary>
        private async Task VisualizarDepois()
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em VisualizarDepois", new Dictionary<string, string> { { "Tela", nameof(FormularioAutoPageViewModel) }, { "Evento", nameof(VisualizarDepois) } });

            await Navigation.PopToRootAsync();
        }

        /// <summary>
        /// Returns a lambda instead of a bool, so the Command evaluates IsBusy each time it checks
        /// whether it can run, not just once when it is built.
        /// </summary>
        private Func<bool> CanExecute()
        {
            return () => !IsBusy;
        }

        /// <summary>
        /// Sends the tracking event, then logs analytics and publishes the AbrirTelaResultados
        /// message with Chave as a string and the profile Id; whichever subscriber receives that
        /// message opens the results screen. Exceptions thrown on the synchronous path are logged,
        /// not rethrown.
        /// </summary>
        async Task VerResultados()
        {
            DependencyService.Get<IEventTracker>()
                .SendEvent("visualizou_resultados");
            try
            {
                DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em ver Resultados Formulário Cotação", new Dictionary<string, string> { { "Tela", nameof(FormularioAutoPageViewModel) }, { "Evento", nameof(VerResultados) } });
                // Not awaited, so the tag upload runs in the background and the message below is
                // sent without waiting for it. Errors inside this task are not caught by the
                // surrounding try.
                Task.Run(async () => await DependencyService.Get<IAnalyticsService>().SendTag("Clicou em ver Resultados", Id, Chave));
                // Sent with this as the sender typed as object, so subscribers must register for
                // the pair object and ResultadoCotacaoViewModel under this message name.
                MessagingCenter.Send<object, ResultadoCotacaoViewModel>(this, "AbrirTelaResultados", new ResultadoCotacaoViewModel() { Chave = Chave.ToString(), PerfilId = Id });
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
        }



        /// <summary>
        /// Relays the vehicle view model's request to go back to the main page through this class's
        /// own GoBackToMain event.
        /// </summary>
        private async Task GoBackToMainPage()
        {
            await GoBackToMain?.Invoke();
        }

        internal async Task PreviousStep()
        {
            await OnPreviousStep?.Invoke();
        }

        internal async Task NextStep()
        {
            await OnNextStep?.Invoke();
        }

        /// <summary>
        /// The order matters: the service connects before the status stream is subscribed, and
        /// CotacaoEmAndamento is set first so the quote counts as running even while the connection
        /// is still being made. The status text is updated before and after the connection.
        /// </summary>
        internal async Task ConectarHubCotacao()
        {
            CotacaoEmAndamento = true;
            MessageStatusCotacao = "Conectando em nossos servidores..";
            await DependencyService.Get<ICotacaoServices>().Connect();
            // Keeps the subscription so Dispose can end it. Messages arrive for any profile, and
            // NewMessageReceived filters them by Chave.
            _messageSubscription = DependencyService.Get<ICotacaoServices>().NewMeussageReceived.Subscribe(NewMessageReceived);
            MessageStatusCotacao = "Conectado. Iniciando a cotação.";
            DependencyService.Get<IEventTracker>().SendEvent("comecou_cotacao_automatica");

            // Estimated finish window, from 3 to 30 minutes after now. For example, starting at
            // 14:00 shows 14:03 - 14:30, formatted as HH:mm in the device's local offset.
            var agora = DateTimeOffset.Now;
            var dataHoraPrevisaoInicio = agora.AddMinutes(3);
            var dataHoraPrevisaoTermino = agora.AddMinutes(30);

            PrevisaoCotacao = $"🕒  Previsão término {dataHoraPrevisaoInicio:HH:mm} - {dataHoraPrevisaoTermino:HH:mm}";
        }

        /// <summary>
        /// Ignores messages whose Chave is not this profile's. Each known status moves the bar to a
        /// fixed fraction; for example, ProcessandoCotacoes gives 0.5. Afterwards the server's
        /// StatusMessage replaces the text. A status not listed leaves the bar where it was but
        /// still updates the text.
        /// </summary>
        private void NewMessageReceived(CotacaoStatusMessage cotacaoStatusMessage)
        {
            if (Chave == cotacaoStatusMessage.Chave)
            {
                if (cotacaoStatusMessage.Status == Status.Comecando)
                    ProgressValue = 0.1f;
                else if (cotacaoStatusMessage.Status == Status.ComecandoCotacoes)
                    ProgressValue = 0.3f;
                else if (cotacaoStatusMessage.Status == Status.ProcessandoCotacoes)
                    ProgressValue = 0.5f;
                else if (cotacaoStatusMessage.Status == Status.ProcessandoCotacoesEmp)
                    ProgressValue = 0.7f;
                else if (cotacaoStatusMessage.Status == Status.FinalizandoCotacoes)
                    ProgressValue = 0.9f;
                else if (cotacaoStatusMessage.Status == Status.FinalizandoCotacoesEmp)
                    ProgressValue = 0.95f;
                else if (cotacaoStatusMessage.Status == Status.Finalizada)
                {
                    // The final status fills the bar, ends the busy state and marks success. It
                    // also disconnects the quote service and returns early, so the server text
                    // cannot overwrite the fixed "ready" message. The subscription itself stays
                    // until Dispose.
                    ProgressValue = 1f;
                    MessageStatusCotacao = "Sua cotação está pronta!";
                    IsBusy = false;
                    IsSuccessResult = true;
                    PrevisaoCotacao = $"🕒  Cotação Pronta.";
                        DependencyService.Get<IEventTracker>()
                            .SendEvent("terminou_cotacao_automatica");
                    DependencyService.Get<ICotacaoServices>().Disconnect();
                    CotacaoEmAndamento = false;
                    return;
                }
                MessageStatusCotacao = cotacaoStatusMessage.StatusMessage;
            }
        }

        /// <summary>
        /// Queries the server for the profile status. On any exception it logs the error and
        /// returns a DTO with the current Id and Status.Finalizado_Falha, so callers see a failed
        /// quote instead of an exception.
        /// </summary>
        internal async Task<PerfilStatusDTO> GetStatusPerfil()
        {
            try
            {
                return await DependencyService.Get<IPerfilServices>().GetStatusPerfil(Id, Chave);
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesFiltro");
                return new PerfilStatusDTO() { Id = Id, Status = Status.Finalizado_Falha };
            }
        }

        /// <summary>
        /// Delegates to the feature toggle that decides whether the online quote is available.
        /// </summary>
        internal async Task<bool> CheckCotacaoOnLine()
        {
            return await FeatureToggle.CheckCotacaoOnLine();
        }
        /// <summary>
        /// Fills the ten fixed initial filter options. The early return makes repeat calls do
        /// nothing once the collection has items.
        /// </summary>
        public async Task GetOpcoesFiltro()
        {
            if (OpcoesFiltroInicial.Count > 0)
                return;

            try
            {
                OpcoesFiltroInicial.Clear();

                // Each option pairs a Key with the display text in Value and is wrapped in a
                // ChaveValorViewModel for binding.
                foreach (var item in new List<ChaveValor>()
                    {
                        new ChaveValor() { Key = "somente-segurado", Value = "Somente eu que utilizo" },
                        new ChaveValor() { Key = "uso-trabalho", Value = "É usado para ir ao trabalho" },
                        new ChaveValor() { Key = "uso-faculdade", Value = "É usado para ir para faculdade" },
                        new ChaveValor() { Key = "financiado", Value = "Está financiado" },
                        new ChaveValor() { Key = "kit-gas", Value = "Possui kit Gás" },
                        new ChaveValor() { Key = "antifurto", Value = "Possui equipamento antifurto" },
                        new ChaveValor() { Key = "rastreador", Value = "Possui rastreador" },
                        new ChaveValor() { Key = "blindagem", Value = "Possui Blindagem" },
                        new ChaveValor() { Key = "pcd", Value = "Possui adaptação (PCD)" },
                        new ChaveValor() { Key = "isencao-fiscal", Value = "Possui Isenção Fiscal" }
                })
                    OpcoesFiltroInicial.Add(new ChaveValorViewModel(item));

                // The method has no real asynchronous work; this await only satisfies the async
                // signature.
                await Task.CompletedTask;

            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesFiltro");
            }
        }
        /// <summary>
        /// Used when the insured person is also the main driver: copies the insured's identity
        /// fields onto the driver, with CpfCnpj going into Cpf. It then sets the driver relation to
        /// an option whose Key is "0".
        /// </summary>
        public void ClonarSeguradoCondutorPrincipal()
        {
            CondutorPrincipalViewModel.Cpf = SeguradoViewModel.CpfCnpj;
            CondutorPrincipalViewModel.Nome = SeguradoViewModel.Nome;
            CondutorPrincipalViewModel.DataNascimento = SeguradoViewModel.DataNascimento;
            CondutorPrincipalViewModel.Genero = SeguradoViewModel.Genero;
            CondutorPrincipalViewModel.EstadoCivil = SeguradoViewModel.EstadoCivil;
            CondutorPrincipalViewModel.IdadePrimeiraHabilitacao = SeguradoViewModel.IdadePrimeiraHabilitacao;
            CondutorPrincipalViewModel.RelacaoSegurado = new ChaveValorViewModel(new ChaveValor() { Key = "0" });
        }
        /// <summary>
        /// Resets the driver section: text fields become empty strings, pickers become null, so
        /// nothing is selected, and the first-licence age goes back to 18 instead of 0.
        /// </summary>
        public void LimparDadosCondutorPrincipal()
        {
            CondutorPrincipalViewModel.Cpf = "";
            CondutorPrincipalViewModel.Nome = "";
            CondutorPrincipalViewModel.DataNascimento = "";
            CondutorPrincipalViewModel.Genero = null;
            CondutorPrincipalViewModel.EstadoCivil = null;
            CondutorPrincipalViewModel.IdadePrimeiraHabilitacao = 18;
            CondutorPrincipalViewModel.RelacaoSegurado = null;
        }
        /// <summary>
        /// Fills the fields a company insured cannot answer. Gender and marital status take the
        /// first option of each list, which is null if the list is empty. The driver relation is
        /// switched to employee.
        /// </summary>
        public void PreencheCamposAutomaticosPJ()
        {
            seguradoViewModel.Genero = seguradoViewModel.OpcoesGenero.FirstOrDefault();
            seguradoViewModel.EstadoCivil = seguradoViewModel.OpcoesEstadoCivil.FirstOrDefault();
            seguradoViewModel.CondutorPrincipalEhOutraPessoa = true; //PJ não tem condutor Principal, então ele passa uma informalção fictícia
            CondutorPrincipalViewModel.MudarRelacaoParaEmpregado();
        }
        /// <summary>
        /// Passes straight through to the insurance view model.
        /// </summary>
        public void MarcarSemUsoFaculdade()
        {
            SeguroViewModel.MarcarSemUsoFaculdade();
        }
        public void MarcarSemUsoTrabalho()
        {
            SeguroViewModel.MarcarSemUsoTrabalho();
        }
        /// <summary>
        /// Records the current step and the given group in the form cache under Id, adding a record
        /// the first time and updating it after that. AtualizaPerfil then also saves every section
        /// locally. Example: Id 42, group 2 and ActualStep 5 store CurrentGroup 2 and CurrentStep
        /// 5. Nothing happens while Id is 0, and errors are only logged.
        /// </summary>
        public void SetCacheForm(int currentGroup)
        {
            try
            {
                if (Id != 0)
                {
                    var formcache = DependencyService.Get<IFormCacheDB>().GetById(Id);

                    if (formcache == null)
                        DependencyService.Get<IFormCacheDB>().AddItem(new FormCache()
                        {
                            CurrentGroup = currentGroup,
                            Id = Id,
                            CurrentStep = ActualStep
                        });
                    else
                    {
                        formcache.CurrentStep = ActualStep;
                        formcache.CurrentGroup = currentGroup;
                        DependencyService.Get<IFormCacheDB>().Update(formcache);
                    }

                    AtualizaPerfil();
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
        }

        /// <summary>
        /// Looks up the locally stored PerfilChave for Id and, when online, sends it to the broker.
        /// A true reply sets the local status to Comecando and logs it; a false reply shows an
        /// error alert. If the user cancels the connection prompt, nothing is sent.
        /// </summary>
        internal async Task SalvarPerfil()
        {
            try
            {
                var perfilChave = DependencyService.Get<IDataStore<PerfilChave>>().GetItems().Where(x => x.Id == Id).FirstOrDefault();
                if (await CheckInternet())
                {
                    var service = DependencyService.Get<IPerfilServices>();
                    var ret = await service.EnviarCorretor(perfilChave);
                    
                    if (ret)
                    {
                        perfilAutomovelDB.UpdateStatus(perfilChave.Id, Status.Comecando);
                        DependencyService.Get<IAnalyticsService>().TrackInfo("Enviou para o Corretor", new Dictionary<string, string> { { "Tela", nameof(FormularioAutoPageViewModel) }, { "Evento", nameof(SalvarPerfil) } });
                    }
                    else
                        await Application.Current.MainPage.DisplayAlert("erro", "Houve um erro ao enviar para cotação", "ok");
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Houve um erro ao salvar o perfil");
            }
        }

        /// <summary>
        /// Rebuilds the insured section, which carries the contact data, and saves it locally. It
        /// then posts it when online, but only if a local profile exists. The error log includes
        /// the serialized profile.
        /// </summary>
        internal async Task SaveFormasContato()
        {
            var perfil = perfilAutomovelDB.GetById(Id);

            try
            {
                if (perfil != null)
                {
                    perfil.Segurado = seguradoViewModel.CriarSegurado(Id, perfil.Chave);
                    perfilAutomovelDB.Update(perfil);
                }
                if (await CheckInternet() && perfil != null)
                {
                    await DependencyService.Get<IPerfilServices>().PostFormasContato(perfil?.Segurado);
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Salvou Formas de Contato", new Dictionary<string, string> { { "Tela", nameof(FormularioAutoPageViewModel) }, { "Evento", nameof(SaveFormasContato) } });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, $"Erro Salvando as Formas de Contato:{Newtonsoft.Json.JsonConvert.SerializeObject(perfil)}");
            }
        }

        /// <summary>
        /// Rebuilds the vehicle, insured, driver and insurance sections from their view models and
        /// writes them in one Update. This is a local write only, with no network call; truck and
        /// renewal data are not touched here.
        /// </summary>
        internal void AtualizaPerfil()
        {
            try
            {
                var perfil = perfilAutomovelDB.GetById(Id);
                if (perfil != null)
                {
                    perfil.VeiculoSegurado = VeiculoViewModel.CriarVeiculo(Id, perfil.Chave);
                    perfil.Segurado = seguradoViewModel.CriarSegurado(Id, perfil.Chave);
                    perfil.CondutorPrincipal = CondutorPrincipalViewModel.CriarCondutorPrincipal(Id, perfil.Chave);
                    perfil.Seguro = SeguroViewModel.CriarSeguro(Id, perfil.Chave);
                    perfilAutomovelDB.Update(perfil);
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
        }

        /// <summary>
        /// Picks the first coupon that is active and valid after the current UTC time. For example,
        /// from an inactive coupon, an active one that expired yesterday and an active one valid
        /// until tomorrow, it picks the third. When online, it posts that coupon linked to the
        /// profile's Chave and Id, with the link time set to now.
        /// </summary>
        internal async Task SalvarCupom()
        {
            var perfil = perfilAutomovelDB.GetById(Id);
            try
            {
                DependencyService.Get<IDataStore<CupomDesconto>>().GetItems();

                var cupons = DependencyService.Get<IDataStore<CupomDesconto>>().GetItems();
                // Any and FirstOrDefault use the same condition, so the coupon found below is
                // never null.
                if (cupons.Any(x => x.Ativo && x.DataValidade > Clock.UtcNow()))
                {
                    var cupom = cupons.FirstOrDefault(x => x.Ativo && x.DataValidade > Clock.UtcNow());
                    if (await CheckInternet())
                    {
                        await DependencyService.Get<IPerfilServices>().PostCupomDesconto(new PerfilCupomDesconto() { Chave = perfil.Chave, PerfilId = perfil.Id, Codigo = cupom.Codigo, Parceiro = cupom.Parceiro, DataVinculo = Clock.UtcNow() });
                        DependencyService.Get<IAnalyticsService>().TrackInfo("Salvou Cupom Desconto", new Dictionary<string, string> { { "Tela", nameof(FormularioAutoPageViewModel) }, { "Evento", nameof(SalvarCupom) } });
                    }
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, $"Erro Salvando Cupom de Desconto:{Newtonsoft.Json.JsonConvert.SerializeObject(perfil)}");
            }
        }

        /// <summary>
        /// Keeps IsBusy true for the whole save, which disables Next through CanExecute, and the
        /// finally block clears it even after an exception. The profile is declared outside the try
        /// so the catch can include it in the error log.
        /// </summary>
        internal async Task SaveVeiculo()
        {

            IsBusy = true;
            Perfil perfil = null;
            try
            {
                perfil = perfilAutomovelDB.GetById(Id);
                if (perfil != null)
                {
                    perfil.VeiculoSegurado = VeiculoViewModel.CriarVeiculo(Id, perfil.Chave);
                    perfilAutomovelDB.Update(perfil);
                }

                if (await CheckInternet())
                {
                    await DependencyService.Get<IPerfilServices>()
                             .PostVeiculo(perfil.VeiculoSegurado);

                    // The plate is sent as a push-notification tag only when the vehicle has one.
                    if (perfil.VeiculoSegurado?.Placa != null)
                    {
                        await OneSignal.Default.SendTag("placa", perfil.VeiculoSegurado.Placa);
                    }

                    DependencyService.Get<IAnalyticsService>().TrackInfo("Salvou Veiculo", new Dictionary<string, string>
                    {
                        { "Tela", nameof(FormularioAutoPageViewModel) },
                        { "Evento", nameof(SaveVeiculo) }
                    });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, $"Erro Salvando o Veículo:{Newtonsoft.Json.JsonConvert.SerializeObject(perfil)}");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same save-locally-then-post flow as the other sections. After the post, the insured's
        /// CPF/CNPJ and mobile number are also sent as push-notification tags.
        /// </summary>
        internal async Task SaveSegurado()
        {
            try
            {
                var perfil = perfilAutomovelDB.GetById(Id);
                if (perfil != null)
                {
                    perfil.Segurado = seguradoViewModel.CriarSegurado(Id, perfil.Chave);
                    perfilAutomovelDB.Update(perfil);
                }
                if (await CheckInternet())
                {
                    await DependencyService.Get<IPerfilServices>().PostSegurado(perfil.Segurado);
                    await OneSignal.Default.SendTag("cpf", perfil.Segurado.CpfCnpj);
                    await OneSignal.Default.SendTag("celular", perfil.Segurado.Celular);
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Salvou Segurado", new Dictionary<string, string> { { "Tela", nameof(FormularioAutoPageViewModel) }, { "Evento", nameof(SaveSegurado) } });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, $"Erro Salvando o Segurado");
            }
        }

        /// <summary>
        /// Rebuilds the main driver section, stores it locally, and posts it to the server when
        /// online.
        /// </summary>
        internal async Task SaveCondutorPrincipal()
        {
            try
            {
                var perfil = perfilAutomovelDB.GetById(Id);
                if (perfil != null)
                {
                    perfil.CondutorPrincipal = CondutorPrincipalViewModel.CriarCondutorPrincipal(Id, perfil.Chave);
                    perfilAutomovelDB.Update(perfil);
                }
                if (await CheckInternet())
                {
                    await DependencyService.Get<IPerfilServices>().PostCondutorPrincipal(perfil.CondutorPrincipal);
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Salvou CondutorPrincipal", new Dictionary<string, string> { { "Tela", nameof(FormularioAutoPageViewModel) }, { "Evento", nameof(SaveCondutorPrincipal) } });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, $"Erro Salvando o Condutor Principal");
            }
        }
        /// <summary>
        /// The connection is checked before the profile is read. If the user cancels the prompt,
        /// the renewal data is still saved locally but not posted.
        /// </summary>
        internal async Task SaveRenovacao()
        {
            try
            {
                var online = await CheckInternet();
                var perfil = perfilAutomovelDB.GetById(Id);
                if (perfil != null)
                {
                    perfil.SeguroRenovacao = SeguroViewModel.CriarSeguroRenovacao(Id, perfil.Chave);
                    perfilAutomovelDB.Update(perfil);
                }
                if (online)
                {
                    await DependencyService.Get<IPerfilServices>().PostSeguroRenovacao(perfil.SeguroRenovacao);
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Salvou Renovacao", new Dictionary<string, string> { { "Tela", nameof(FormularioAutoPageViewModel) }, { "Evento", nameof(SaveRenovacao) } });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, $"Erro Salvando os Dados do Seguro");
            }
        }
        /// <summary>
        /// Same flow as SaveRenovacao for the main insurance data: a local save always happens and
        /// a post happens only when online.
        /// </summary>
        internal async Task SaveSeguro()
        {
            try
            {
                var online = await CheckInternet();
                var perfil = perfilAutomovelDB.GetById(Id);
                if (perfil != null)
                {
                    perfil.Seguro = SeguroViewModel.CriarSeguro(Id, perfil.Chave);
                    perfilAutomovelDB.Update(perfil);
                }
                if (online)
                {
                    await DependencyService.Get<IPerfilServices>().PostSeguro(perfil.Seguro);
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Salvou Seguro", new Dictionary<string, string> { { "Tela", nameof(FormularioAutoPageViewModel) }, { "Evento", nameof(SaveSeguro) } });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, $"Erro Salvando os Dados do Seguro:");
            }
        }

        /// <summary>
        /// Same flow for the truck section, built by CaminhaoViewModel.
        /// </summary>
        internal async Task SaveCaminhao()
        {
            try
            {
                var online = await CheckInternet();
                var perfil = perfilAutomovelDB.GetById(Id);
                if (perfil != null)
                {
                    perfil.Caminhao = CaminhaoViewModel.CriarCaminhao(Id, perfil.Chave);
                    perfilAutomovelDB.Update(perfil);
                }
                if (online)
                {
                    await DependencyService.Get<IPerfilServices>().PostCaminhao(perfil.Caminhao);
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Salvou Caminhao", new Dictionary<string, string> { { "Tela", nameof(FormularioAutoPageViewModel) }, { "Evento", nameof(SaveCaminhao) } });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, $"Erro Salvando os Dados do Caminhão");
            }
        }

        /// <summary>
        /// Applies the default use type and the default PCD option in the insurance view model
        /// before the user edits them.
        /// </summary>
        internal async Task InicializarPerfil()
        {
            try
            {
                SeguroViewModel.MarcaTipoUsoPadrao();
                SeguroViewModel.MarcaPCDPadrao();
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }

        }

        /// <summary>
        /// Needs a connection; if the user cancels, it returns with Id still 0. Continuing reuses
        /// the stored profile's Id and Chave and loads its sections without creating a record.
        /// Cloning first creates a new profile, with a new Id and Chave, and then loads the source
        /// profile's data into it. Otherwise an empty new profile is created.
        /// </summary>
        internal async Task GetFormularioVeiculoNaoTerminado(ConfiguracaoInicialPerfil configuracaoInicialPerfil)
        {
            try
            {
                if (!await CheckInternet())
                    return;

                if(configuracaoInicialPerfil.ContinuarPreenchimento && configuracaoInicialPerfil.Perfil != null)
                {
                    Id = configuracaoInicialPerfil.Perfil.Id;
                    Chave = configuracaoInicialPerfil.Perfil.Chave;
                    CarregarPerfil(configuracaoInicialPerfil);
                    // Identifies this user to AppCenter by the profile key, as GerarNovoPerfil
                    // does for new profiles.
                    AppCenter.SetUserId(Chave.ToString());
                }
                else if (configuracaoInicialPerfil.Clonar && configuracaoInicialPerfil.Perfil != null)
                {
                    await GerarNovoPerfil();
                    CarregarPerfil(configuracaoInicialPerfil);
                }
                else
                {
                    await GerarNovoPerfil();
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
        }

        /// <summary>
        /// Loads the vehicle, insured, driver, insurance and renewal sections from the given
        /// profile into their view models; truck data is not loaded here.
        /// </summary>
        private void CarregarPerfil(ConfiguracaoInicialPerfil configuracaoInicialPerfil)
        {

            VeiculoViewModel.GetVeiculo(configuracaoInicialPerfil.Perfil);
            SeguradoViewModel.GetSegurado(configuracaoInicialPerfil.Perfil);
            CondutorPrincipalViewModel.GetCondutorPrincipal(configuracaoInicialPerfil.Perfil);
            SeguroViewModel.GetSeguro(configuracaoInicialPerfil.Perfil);
            SeguroViewModel.GetSeguroRenovacao(configuracaoInicialPerfil.Perfil);

        }

        /// <summary>
        /// Builds the new record with the start time, vehicle type, status Iniciado, push player
        /// id, the first local user's Id (null if there is none), the platform and the app version
        /// followed by ";". Any runtime platform other than iOS is recorded as Android.
        /// </summary>
        private async Task<Perfil> GerarNovoPerfil()
        {
            var perfil = new Perfil()
            {
                DataInicioPreenchimento = Clock.UtcNow(),
                TipoVeiculo = TipoVeiculo,
                Status = Status.Iniciado,
                PlayerId = App.PlayerId,
                UserId = DependencyService.Get<IDataStore<Usuario>>().GetItems().FirstOrDefault()?.Id,
                TipoPlataforma = Xamarin.Forms.Device.RuntimePlatform == Device.iOS ? TipoPlataforma.IOS : TipoPlataforma.Android,
                Tags = AppInfo.VersionString + ";"
            };

            // Only posts when no profile exists yet. The server's Id and Chave are copied onto
            // both the record and this view model. The record is then stored in both local stores
            // and used as the push and AppCenter identifier. With a non-zero Id, the unsaved
            // object is just returned.
            if (Id == 0)
            {
                var chaveRet = await DependencyService.Get<IPerfilServices>().PostPerfil(perfil);

                perfil.Id = Id = chaveRet.Id;
                perfil.Chave = Chave = chaveRet.Chave;
                await OneSignal.Default.SendTag("perfil_key", Chave.ToString());
                perfilAutomovelDB.AddItem(perfil);
                DependencyService.Get<IDataStore<PerfilChave>>().AddItem(chaveRet);
                AppCenter.SetUserId(Chave.ToString());
            }
            return perfil;
        }

        /// <summary>
        /// Keeps prompting while InternetActive is false and the user taps "Tentar Novamente",
        /// which DisplayAlert returns as true. "Cancelar" returns false, which raises GoBackToMain.
        /// Example: offline, retry twice, then cancel gives three alerts and false. If the
        /// connection returns after a retry, the loop ends and the method returns true.
        /// </summary>
        public async Task<bool> CheckInternet()
        {
            var ret = true;
            while (ret && !InternetActive)
            {
                ret = await Application.Current.MainPage
                        .DisplayAlert("Atenção", "Sua internet parece inativa, não é possível seguir com seu cadastro sem uma conexão de internet.", "Tentar Novamente", "Cancelar");
            }

            if (!ret)
            {
                GoBackToMain?.Invoke();
            }

            return ret;
        }

        private bool _disposed = false;



        /// <summary>
        /// The _disposed flag makes repeat calls skip straight to the base class; it also protects
        /// the loop below, because OpcoesFiltroInicial is null after the first pass. The vehicle
        /// events are unsubscribed before that view model is disposed and cleared.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!_disposed)
                {
                    _disposed = true;

                    NextCommand = null;
                    PreviousCommand = null;

                    VeiculoViewModel.GoBackToMain -= GoBackToMainPage;
                    VeiculoViewModel.OnPreviousStep -= PreviousStep;

                    VeiculoViewModel?.Dispose();
                    VeiculoViewModel = null;

                    SeguradoViewModel?.Dispose();
                    SeguradoViewModel = null;

                    CondutorPrincipalViewModel?.Dispose();
                    CondutorPrincipalViewModel = null;

                    SeguroViewModel?.Dispose();
                    SeguroViewModel = null;

                    CaminhaoViewModel?.Dispose();
                    CaminhaoViewModel = null;


                    // Each filter option wraps a view model with its own Dispose, so each one is
                    // released before the collection reference is dropped.
                    foreach (var item in OpcoesFiltroInicial)
                    {
                        item?.Dispose();
                    }
                    OpcoesFiltroInicial = null;

                    perfilAutomovelDB = null;

                    TotalStepsToComplete = null; 
                    PreviousSource = null;
                    NextText = null;
                    // Ends the status message subscription, so later quote messages no longer
                    // reach NewMessageReceived.
                    _messageSubscription?.Dispose();
                }
            }
            base.Dispose(disposing);
        }


       
    }
}
