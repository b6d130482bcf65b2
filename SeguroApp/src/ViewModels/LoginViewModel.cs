/*
 * Drives a stepwise sign-in or sign-up flow. The hosting view subscribes to OnNextStep and
 * OnPreviousStep, and every command or successful stage moves on by raising them, so this class
 * never picks the next screen itself. Name, email and phone are bound from entry fields and
 * revalidated on each set. Choosing email or SMS verification sets IsEmailValidation, which
 * ValidarCodigo later reads to pick the service that checks the five typed digits. A validated
 * user replaces the stored one, local profiles without an owner are given to it, and the account's
 * active profiles are downloaded into the device database while progress is reported.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using PerfilApi.Domain.Entities;
using SeguroApp.Infrastructure;
using SeguroApp.Services.Interfaces;
using PerfilApi.Domain.Validator;
using SeguroApp.DataStore.Interfaces;
using System.Linq;

namespace SeguroApp.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        #region Events       
        /// <summary>
        /// Raised by NextStep. Every forward path in this class, including a successful code check,
        /// ends here, and the subscriber decides which screen follows.
        /// </summary>
        public event OnNextStep OnNextStep;
        public event OnPreviousStep OnPreviousStep;
        public event GoBackToMain GoBackToMain;
        #endregion

        #region Attributes
        private float progressvalue;
        /// <summary>
        /// Fraction from 0 to 1 while ValidarCodigo loads profiles, with each profile adding an
        /// equal share.
        /// </summary>
        private float loadPerfilPercentage;
        private int actualStep;
        private int maxStep;
        private string totalStepsToComplete = string.Empty;
        private bool showNextButton = true;
        private string previousSource = string.Empty;
        private string nextText = string.Empty;

        public string _nome;
        public string _email;
        public string _telefone;
        public bool _termoIsChecked;
        /// <summary>
        /// One code digit per entry box. Null means the box is empty, which keeps IsValid false.
        /// </summary>
        public int? _digito1;
        public int? _digito2;
        public int? _digito3;
        public int? _digito4;
        public int? _digito5;
        public string segundos;
        public string textValidation;
        #endregion

        #region  Properties
        public int ActualStep
        {
            get
            {
                return actualStep;
            }

            set
            {
                SetProperty(ref actualStep, value);
            }
        }

        public int MaxStep
        {
            get
            {
                return maxStep;
            }

            set
            {
                SetProperty(ref maxStep, value);
            }
        }

        public string TotalStepsToComplete
        {
            get
            {
                return totalStepsToComplete;
            }

            set
            {
                SetProperty(ref totalStepsToComplete, value);
            }
        }

        public string PreviousSource
        {
            get
            {
                return previousSource;
            }

            set
            {
                SetProperty(ref previousSource, value);
            }
        }


        public string NextText
        {
            get
            {
                return nextText;
            }

            set
            {
                SetProperty(ref nextText, value);
            }
        }

        public bool ShowNextButton
        {
            get
            {
                return showNextButton;
            }

            set
            {
                SetProperty(ref showNextButton, value);
            }
        }

        /// <summary>
        /// Unlike the SetProperty-based properties, this compares and notifies by hand, so change
        /// notification fires only when the value actually differs.
        /// </summary>
        public float ProgressValue
        {
            get
            {
                return progressvalue;
            }

            set
            {
                if (progressvalue != value)
                {
                    progressvalue = value;
                    OnPropertyChanged(nameof(ProgressValue));
                }
            }
        }

        public float LoadPerfilPercentage
        {
            get
            {
                return loadPerfilPercentage;
            }

            set
            {
                if (loadPerfilPercentage != value)
                {
                    loadPerfilPercentage = value;
                    OnPropertyChanged(nameof(LoadPerfilPercentage));
                }
            }
        }

        public string Nome
        {
            get => _nome;
            set
            {
                SetProperty(ref _nome, value);
                // Each of the three contact setters overwrites IsEnabled with only its own check,
                // so the field assigned last decides. After the constructor, that is the phone
                // check.
                IsEnabled = ValidaNome.IsValid(_nome);
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                SetProperty(ref _email, value);
                IsEnabled = ValidaEmail.IsValidEmail(_email);
            }
        }

        public string Telefone
        {
            get => _telefone;
            set
            {
                SetProperty(ref _telefone, value);
                IsEnabled = ValidaCelular.IsCellNumberValid(_telefone);
            }
        }


        public bool TermoIsChecked
        {
            get => _termoIsChecked;
            set
            {
                SetProperty(ref _termoIsChecked, value);
            }
        }


        public int? Digito1
        {
            get => _digito1;
            set
            {
                SetProperty(ref _digito1, value);
            }
        }

        public int? Digito2
        {
            get => _digito2;
            set
            {
                SetProperty(ref _digito2, value);
            }
        }

        public int? Digito3
        {
            get => _digito3;
            set
            {
                SetProperty(ref _digito3, value);
            }
        }

        public int? Digito4
        {
            get => _digito4;
            set
            {
                SetProperty(ref _digito4, value);
            }
        }

        public int? Digito5
        {
            get => _digito5;
            set
            {
                SetProperty(ref _digito5, value);
            }
        }

        public string Segundos
        {
            get => segundos;
            set
            {
                SetProperty(ref segundos, value);
            }
        }

        public string TextValidation
        {
            get => textValidation;
            set
            {
                SetProperty(ref textValidation, value);
            }
        }

        #endregion

        #region Commands
        public ICommand EnviarCadastro { get; }
        public ICommand NextCommand { get; set; }
        public ICommand PreviousCommand { get; set; }
        public ICommand EmailAuthCommand { get; set; }
        public ICommand SMSAuthCommand { get; set; }
        public ICommand LoginCommand { get; set; }
        public ICommand RegisterCommand { get; set; }

        #endregion

        #region Constructors        
        /// <summary>
        /// Nome, Email and Telefone are assigned through their setters so validation runs. Usuario
        /// starts empty and is filled from these properties only when a save or send runs.
        /// </summary>
        public LoginViewModel(INavigation navigation, string nome, string email, string telefone)
        {
            PreviousCommand = new Command(async () => await PreviousStep());
            NextCommand = new Command(async () => await NextStep());
            EmailAuthCommand = new Command(async () => await SendAuthEmail(true));
            SMSAuthCommand = new Command(async () => await SendAuthSMS(true));
            LoginCommand = new Command(async () => await ExecuteLoginCommand());
            RegisterCommand = new Command(async () => await ExecuteRegisterCommand());

            // This is replaced almost at once by the setters below, and the Telefone setter runs
            // last.
            IsEnabled = false;
            Navigation = navigation;
            Usuario = new Usuario();
            Nome = nome;
            Email = email;
            Telefone = telefone;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Register and login share the same next step. Only IsLogin differs, and SendAuthSMS reads
        /// it to decide whether an SMS must be requested.
        /// </summary>
        private async System.Threading.Tasks.Task ExecuteRegisterCommand()
        {
            IsLogin = false;
            await NextStep();
        }

        private async System.Threading.Tasks.Task ExecuteLoginCommand()
        {
            IsLogin = true;
            await NextStep();
        }

        internal async System.Threading.Tasks.Task PreviousStep()
        {
            // Awaits the subscriber's task, so the caller resumes only after the step change has
            // run.
            await OnPreviousStep?.Invoke();
        }

        internal async System.Threading.Tasks.Task NextStep()
        {
            await OnNextStep?.Invoke();
        }

        /// <summary>
        /// Copies the entries into Usuario before checking them, so Usuario holds the values even
        /// when a null field stops the save with an alert. Only null is rejected here, so an empty
        /// string passes. On success, Usuario is replaced by the object the service returns.
        /// </summary>
        internal async System.Threading.Tasks.Task SaveUser()
        {
            Usuario.Nome = Nome;
            Usuario.Telefone = Telefone;
            Usuario.Email = Email;

            if (Nome == null)
            {
                await Application.Current.MainPage.DisplayAlert("Erro", "Campo NOME inválido", "Ok");
                return;
            }

            if (Email == null)
            {
                await Application.Current.MainPage.DisplayAlert("Erro", "Campo EMAIL inválido", "Ok");
                return;
            }

            if (Telefone == null)
            {
                await Application.Current.MainPage.DisplayAlert("Erro", "Campo TELEFONE inválido", "Ok");
                return;
            }

            Usuario = await DependencyService.Get<IUsuarioServices>().Salvar(Usuario);
        }

        /// <summary>
        /// Only switches to email mode and, if asked, advances. The email itself is requested by
        /// SendEmail, not here.
        /// </summary>
        internal async System.Threading.Tasks.Task SendAuthEmail(bool callNextStep = true)
        {
            IsEmailValidation = true;
            if(callNextStep)            
                await NextStep();            
        }

        /// <summary>
        /// Fills Usuario from the entries and asks the service to send a code by email. Failures
        /// are tracked and shown, not rethrown, and the alert is posted through
        /// Device.BeginInvokeOnMainThread so it opens on the UI thread.
        /// </summary>
        internal async System.Threading.Tasks.Task SendEmail()
        {
            try
            {                
                Usuario.Nome = Nome;
                Usuario.Telefone = Telefone;
                Usuario.Email = Email;

                await DependencyService.Get<IUsuarioServices>().SendAuthEmail(Usuario);
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert("Erro", ex.Message, "Ok");
                }); 
            }
        }

        /// <summary>
        /// Requests the SMS code whatever IsLogin holds, unlike SendAuthSMS, and handles errors the
        /// same way as SendEmail.
        /// </summary>
        internal async System.Threading.Tasks.Task SendSMS()
        {
            try
            {                
                Usuario.Nome = Nome;
                Usuario.Telefone = Telefone;
                Usuario.Email = Email;

                await DependencyService.Get<IUsuarioServices>().SendAuthSMS(Usuario);
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert("Erro", ex.Message, "Ok");
                });
            }
        }

        /// <summary>
        /// Sets SMS mode, so IsSMSValidation becomes true, and requests the SMS only when
        /// registering. In login mode it just advances. An exception from the request skips the
        /// step change, so the user stays on the current screen and sees an alert.
        /// </summary>
        internal async System.Threading.Tasks.Task SendAuthSMS(bool callNextStep = true)
        {
            try
            {                
                IsEmailValidation = false;

                if (!IsLogin)
                {
                    Usuario.Nome = Nome;
                    Usuario.Telefone = Telefone;
                    Usuario.Email = Email;

                    await DependencyService.Get<IUsuarioServices>().SendAuthSMS(Usuario);
                }

                if (callNextStep)
                    await NextStep();
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert("Erro", ex.Message, "Ok");
                });
            }
        }

        /// <summary>
        /// Stops a second run while one is still awaiting the service. It is reset in finally, so
        /// an error does not leave it set.
        /// </summary>
        private bool isValidating = false;
        /// <summary>
        /// Does nothing until all five digits are filled. Otherwise it checks the code with the
        /// email or SMS service, chosen by IsEmailValidation, and both branches then run the same
        /// sequence. An exception outside the per-profile loop is tracked and shown, and the flow
        /// does not advance.
        /// </summary>
        internal async System.Threading.Tasks.Task ValidarCodigo()
        {
            if (IsValid)
            {
                if (isValidating) return;
                try
                {
                    TextValidation = "Validando o código..";

                    isValidating = true;

                    if (IsEmailValidation)
                    {
                        // The digits are joined as text: 1, 2, 3, 4, 5 gives the code "12345".
                        var usuarioValidado = await DependencyService.Get<IUsuarioServices>().ValidarCodigoEmail(Usuario.Email, $"{Digito1}{Digito2}{Digito3}{Digito4}{Digito5}");
                        // A null result means the service rejected the code, and the user gets the
                        // "Código incorreto" alert.
                        if (usuarioValidado != null)
                        {
                            Usuario = usuarioValidado;

                            //Gravando usuario
                            DependencyService.Get<IDataStore<PerfilApi.Domain.Entities.Usuario>>().DeleteAll();
                            // Clearing first makes this user replace any previously stored one
                            // instead of sitting beside it.
                            DependencyService.Get<IDataStore<PerfilApi.Domain.Entities.Usuario>>().AddItem(Usuario);

                            // Associando ao usuario os perfis salvos no dispositivo antes de logar.
                            var perfisAuxiliar = DependencyService.Get<IPerfilDB>().GetItems();
                            foreach (var perf in perfisAuxiliar)
                            {
                                // Profiles created on the device before sign-in have no UserId.
                                // They are claimed by this user and sent to the server, while
                                // profiles that already have an owner are left untouched.
                                if (!perf.UserId.HasValue)
                                {
                                    perf.UserId = Usuario.Id;
                                    await DependencyService.Get<IUsuarioServices>().UpdatePerfil(perf);
                                }
                            }

                            //Carregando os perfis do usuario logado.
                            TextValidation = "Carregando os perfis..";
                            var perfis = await DependencyService.Get<IPerfilServices>().GetPerfisByUsuarioId(Usuario.Id);

                            LoadPerfilPercentage = 0;

                            // This is each profile's share of the 0-to-1 bar. With 4 profiles the
                            // step is (100.0 / 4) / 100 = 0.25, so four increments reach 1.0.
                            var progressStep = (100.0 / perfis.Count) / 100;
                            var count = 1;

                            foreach (var perfilUsuario in perfis)
                            {
                                try
                                {
                                    var perfil = await DependencyService.Get<IPerfilServices>().GetPerfilByIdChave(perfilUsuario.Id, perfilUsuario.Chave);

                                    // Expired, payment-failed and cancelled profiles are not
                                    // stored on the device. Profiles with any other status are.
                                    if (perfil.Status != PerfilApi.Domain.Entities.Status.Expirado &&
                                        perfil.Status != PerfilApi.Domain.Entities.Status.FalhaPagamento &&
                                        perfil.Status != PerfilApi.Domain.Entities.Status.Cancelado)
                                    {
                                        if (perfil.VeiculoSegurado != null)
                                        {
                                            var veiculoSegurado = perfil.VeiculoSegurado;
                                            // Replaces the profile's vehicle with a fresh lookup
                                            // by manufacturer name and FIPE code before the
                                            // profile is stored.
                                            var veiculo = await DependencyService.Get<IVeiculoServices>().GetVeiculoById(perfil.VeiculoSegurado.Veiculo.Fabricante.Nome,
                                                perfil.VeiculoSegurado.Veiculo.CodigoFipe);
                                            veiculoSegurado.Veiculo = veiculo;
                                        }

                                        DependencyService.Get<IPerfilDB>().AddItem(perfil);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failing profile is logged and skipped so the remaining
                                    // ones still load.
                                    DependencyService.Get<IErrorService>().TrackError(ex, "Perfil não carregado");
                                }
                                finally
                                {
                                    // Runs for failed and filtered-out profiles too, so the
                                    // counter and the bar still reach the total.
                                    TextValidation = $"Carregando os perfis: {count} de {perfis.Count}";
                                    LoadPerfilPercentage += (float)progressStep;
                                    count++;
                                }
                            }

                            // Lets the subscriber refresh now that the profile store has been
                            // filled, before the flow moves on.
                            OnRefreshTapped?.Invoke();

                            await NextStep();
                        }
                        else
                            await Application.Current.MainPage.DisplayAlert("Erro", "Código incorreto", "ok");
                    }
                    else
                    {
                        // Same sequence as the email branch, except the code is checked against
                        // the phone number.
                        var usuarioValidado = await DependencyService.Get<IUsuarioServices>().ValidarCodigoSMS(Usuario.Telefone, $"{Digito1}{Digito2}{Digito3}{Digito4}{Digito5}");
                        if (usuarioValidado != null)
                        {
                            Usuario = usuarioValidado;

                            //Gravando usuario
                            DependencyService.Get<IDataStore<PerfilApi.Domain.Entities.Usuario>>().DeleteAll();
                            DependencyService.Get<IDataStore<PerfilApi.Domain.Entities.Usuario>>().AddItem(Usuario);

                            // Associando ao usuario os perfis salvos no dispositivo antes de logar.
                            var perfisAuxiliar = DependencyService.Get<IPerfilDB>().GetItems();
                            foreach (var perf in perfisAuxiliar)
                            {
                                if (!perf.UserId.HasValue)
                                {
                                    perf.UserId = Usuario.Id;
                                    await DependencyService.Get<IUsuarioServices>().UpdatePerfil(perf);
                                }
                            }

                            //Carregando os perfis do usuario logado.
                            TextValidation = "Carregando os perfis..";
                            var perfis = await DependencyService.Get<IPerfilServices>().GetPerfisByUsuarioId(Usuario.Id);

                            LoadPerfilPercentage = 0;

                            var progressStep = (100.0 / perfis.Count) / 100;
                            var count = 1;

                            foreach (var perfilUsuario in perfis)
                            {
                                try
                                {
                                    var perfil = await DependencyService.Get<IPerfilServices>().GetPerfilByIdChave(perfilUsuario.Id, perfilUsuario.Chave);

                                    if (perfil.Status != PerfilApi.Domain.Entities.Status.Expirado &&
                                        perfil.Status != PerfilApi.Domain.Entities.Status.FalhaPagamento &&
                                        perfil.Status != PerfilApi.Domain.Entities.Status.Cancelado)
                                    {
                                        if (perfil.VeiculoSegurado != null)
                                        {
                                            var veiculoSegurado = perfil.VeiculoSegurado;
                                            var veiculo = await DependencyService.Get<IVeiculoServices>().GetVeiculoById(perfil.VeiculoSegurado.Veiculo.Fabricante.Nome,
                                                perfil.VeiculoSegurado.Veiculo.CodigoFipe);
                                            veiculoSegurado.Veiculo = veiculo;
                                        }

                                        DependencyService.Get<IPerfilDB>().AddItem(perfil);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    DependencyService.Get<IErrorService>().TrackError(ex, "Perfil não carregado");
                                }
                                finally
                                {
                                    TextValidation = $"Carregando os perfis: {count} de {perfis.Count}";
                                    LoadPerfilPercentage += (float)progressStep;
                                    count++;
                                }
                            }

                            OnRefreshTapped?.Invoke();

                            await NextStep();
                        }
                        else
                            await Application.Current.MainPage.DisplayAlert("Erro", "Código incorreto", "ok");
                    }
                }
                catch (Exception ex)
                {
                    DependencyService.Get<IErrorService>().TrackError(ex, "Erro ValidarCodigo");
                    await Application.Current.MainPage.DisplayAlert("Erro", ex.Message, "ok");
                }
                finally
                {
                    isValidating = false;
                }
            }
        }
        #endregion

        #region Computed Properties
        /// <summary>
        /// Filled from the entries just before each service call, and replaced by the objects the
        /// services return.
        /// </summary>
        private Usuario Usuario { get; set; }  
        /// <summary>
        /// Set by the login and register commands. When true, SendAuthSMS skips the SMS request.
        /// </summary>
        public bool IsLogin { get; set; }

        /// <summary>
        /// True only when every digit box holds a value. ValidarCodigo returns at once otherwise.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (Digito1.HasValue && Digito2.HasValue && Digito3.HasValue && Digito4.HasValue && Digito5.HasValue)
                    return true;

                return false; 
            }
        }

        /// <summary>
        /// Chooses the verification channel. IsSMSValidation is its negation, so exactly one of the
        /// two modes is active at a time.
        /// </summary>
        public bool IsEmailValidation { get; set; }

        /// <summary>
        /// Shows the retry option for the active channel and hides it while IsBusy is true.
        /// </summary>
        public bool ShowEmailRetry
        {
            get { return IsEmailValidation && !IsBusy; }
        }

        public bool ShowSMSRetry
        {
            get { return IsSMSValidation && !IsBusy; }
        }

        public bool IsSMSValidation
        {
            get
            {
                return !IsEmailValidation;
            }
        }

        /// <summary>
        /// Resolved again from DependencyService on every access.
        /// </summary>
        IPerfilDB PerfilAutomovelDB => DependencyService.Get<IPerfilDB>();
        #endregion

        #region Teste Login Comand
        /// <summary>
        /// Raised once after profiles finish loading, just before NextStep.
        /// </summary>
        public event OnRefreshTapped OnRefreshTapped;

        /// <summary>
        /// Prefills Email from the most recently started local profile that has a Segurado. With no
        /// such profile, Email becomes null, and the setter revalidates IsEnabled either way.
        /// </summary>
        internal void GetEmailDefault()
        {
            var perfil = PerfilAutomovelDB.GetItems().Where(x => x.Segurado != null).OrderByDescending(x => x.DataInicioPreenchimento).FirstOrDefault();
            Email = perfil?.Segurado?.Email;
        }
        /// <summary>
        /// Uses the same profile choice as GetEmailDefault, but copies the mobile number into
        /// Telefone.
        /// </summary>
        internal void GetTelefoneDefault()
        {
            var perfil = PerfilAutomovelDB.GetItems().Where(x => x.Segurado != null).OrderByDescending(x => x.DataInicioPreenchimento).FirstOrDefault();
            Telefone = perfil?.Segurado?.Celular;
        }
        /// <summary>
        /// Uses the same profile choice again, this time for Nome.
        /// </summary>
        internal void GetNomeDefault()
        {
            var perfil = PerfilAutomovelDB.GetItems().Where(x => x.Segurado != null).OrderByDescending(x => x.DataInicioPreenchimento).FirstOrDefault();
            Nome = perfil?.Segurado?.Nome;
        }
        #endregion
    }
}
