/*
 * Drives a step-by-step form that sends a policy renewal: the page subscribes to the step events,
 * and the view model raises them when the user moves forward, goes back or gives up. The policy
 * arrives either as a photo from the camera or gallery, or as a typed policy number and C.I. code.
 * A chosen photo is kept as an ImageSource for display and as bytes for upload, and the form then
 * moves on by itself. EnviarDadosRenovacao builds the renewal record from the quote, uploads it
 * with any photo bytes, refreshes the stored quotes and records analytics.
 */
using Plugin.Connectivity;
using Plugin.Media;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Model;
using Cotacao = PerfilApi.Domain.Model.Cotacao;
using Perfil = PerfilApi.Domain.Entities.Perfil;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Extensions;
using SeguroApp.Services.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SeguroApp.ViewModels.Formularios
{
    public class EnviarDadosRenovacaoPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Public step counters for the page; nothing in this class reads or changes them.
        /// </summary>
        public int ActualStep;
        public int MaxStep;

        private string totalStepsToComplete = string.Empty;
        private bool showNextButton = true;
        private string previousSource = string.Empty;
        private string nextText = string.Empty;
        private float progressvalue = 0;
        private Cotacao cotacao;
        private ChaveValorViewModel tipoEnvioApolice;
        private string codigoCI;
        private string numeroApolice;
        private ImageSource apolice;
        private Perfil perfil;

        public event OnNextStep OnNextStep;
        public event OnPreviousStep OnPreviousStep;
        public event GoBackToMain GoBackToMain;

        public string TotalStepsToComplete
        {
            get => totalStepsToComplete;
            set => SetProperty(ref totalStepsToComplete, value);
        }

        public string PreviousSource
        {
            get => previousSource;
            set => SetProperty(ref previousSource, value);
        }

        public string NextText
        {
            get => nextText;
            set => SetProperty(ref nextText, value);
        }

        public string CodigoCI
        {
            get => codigoCI;
            set => SetProperty(ref codigoCI, value);
        }

        public string NumeroApolice
        {
            get => numeroApolice;
            set => SetProperty(ref numeroApolice, value);
        }

        public bool ShowNextButton
        {
            get => showNextButton;
            set => SetProperty(ref showNextButton, value);
        }

        public float ProgressValue
        {
            get
            {
                return progressvalue;
            }

            // The change notification is raised only when the value really differs, so setting the
            // same progress twice does not make bound views refresh again.
            set
            {
                if (progressvalue != value)
                {
                    progressvalue = value;
                    OnPropertyChanged("ProgressValue");
                }
            }
        }

        public ChaveValorViewModel TipoEnvioApolice
        {
            get => tipoEnvioApolice;
            set => SetProperty(ref tipoEnvioApolice, value);
        }

        public ImageSource Apolice
        {
            get => apolice;
            set
            {
                SetProperty(ref apolice, value);
            }
        }

        /// <summary>
        /// Set only by the two photo methods, so it stays null when the user types the documents
        /// instead of sending a photo, and that null is what reaches the upload call.
        /// </summary>
        private byte[] ApoliceToByteArray { get; set; }
        public PerfilApi.Domain.Entities.Enums.TipoCartao? TipoCartao { get; set; }
        public ObservableCollection<ChaveValorViewModel> OpcoesTipoEnvioApolice { get; set; }

        public ICommand NextCommand { get; set; }
        public ICommand PreviousCommand { get; set; }

        /// <summary>
        /// The profile is loaded here from the quote's PerfilId and kept for PossuiPlacaNoPerfil.
        /// </summary>
        public EnviarDadosRenovacaoPageViewModel(INavigation navigation, Cotacao cotacao, IPerfilDB perfilAutomovelDB)
        {
            Navigation = navigation;
            this.cotacao = cotacao;

            NextCommand = new Command(async () => await NextStep());
            PreviousCommand = new Command(async () => await PreviousStep());

            OpcoesTipoEnvioApolice = new ObservableCollection<ChaveValorViewModel>();
            perfil = perfilAutomovelDB.GetById(cotacao.PerfilId);
        }

        /// <summary>
        /// False when the profile, its insured vehicle or the plate is null, or the plate is empty.
        /// </summary>
        internal bool PossuiPlacaNoPerfil()
        {
            return !string.IsNullOrEmpty(perfil?.VeiculoSegurado?.Placa);
        }
        
        /// <summary>
        /// Picks a gallery image, keeps it for display and upload, enables the form and advances
        /// one step; any exception is logged and swallowed, so the caller never sees a failure.
        /// </summary>
        internal async Task EscolherFoto()
        {
            try
            {
                await CrossMedia.Current.Initialize();
                // Initialize must run before the capability flags are read.
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await Application.Current.MainPage.DisplayAlert("Ops", "Galeria de fotos não suportada.", "OK");
                    return;
                }

                // load photo
                var file = await CrossMedia.Current.PickPhotoAsync();
                // A null file means the user closed the picker without choosing, so nothing
                // changes and the step stays put.
                if (file is null)
                    return;

                // The lambda runs only when the image is loaded for display, not at this point.
                Apolice = ImageSource.FromStream(() =>
                {
                    var stream = file.GetStream();
                    file.Dispose();
                    return stream;
                });
                // The bytes are read here, when the photo is chosen, because this is what the
                // renewal upload sends.
                ApoliceToByteArray = file.GetStream().ConvertToByteArray();

                // Advancing straight away means choosing a photo also completes the step.
                IsEnabled = true;
                await NextStep();
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro EscolherFoto_Clicked");
            }
        }

        /// <summary>
        /// Same flow as EscolherFoto, but the photo comes from the camera, which must both be
        /// supported and be available.
        /// </summary>
        internal async Task TirarFoto()
        {
            try
            {
                await CrossMedia.Current.Initialize();
                if (!CrossMedia.Current.IsTakePhotoSupported || !CrossMedia.Current.IsCameraAvailable)
                {
                    await Application.Current.MainPage.DisplayAlert("Ops", "Nenhuma câmera detectada", "OK");
                    return;
                }

                // The shot is saved to the device album under its own folder, and the user may
                // crop it before it is returned.
                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    SaveToAlbum = true,
                    Directory = "BuscadorSeguros",
                    AllowCropping = true,
                    RotateImage = true,
					
                });
                if (file is null)
                    return;

                Apolice = ImageSource.FromStream(() =>
                {
                    var stream = file.GetStream();
                    file.Dispose();
                    return stream;
                });

                ApoliceToByteArray = file.GetStream().ConvertToByteArray();

                IsEnabled = true;
                await NextStep();
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro TirarFoto_Clicked"); ;
            }
        }

        /// <summary>
        /// Rebuilds the three delivery options each time, so a key chosen earlier stays marked as
        /// selected when the list is shown again.
        /// </summary>
        internal async Task GetOpcoesTipoApolice()
        {
            try
            {
                // Clearing first keeps repeated calls from adding duplicate options.
                OpcoesTipoEnvioApolice.Clear();

                OpcoesTipoEnvioApolice.Add(new ChaveValorViewModel(new ChaveValor { Key = "TirarFoto", Value = "Tirar Foto" }) { IsSelected = TipoEnvioApolice?.Key == "TirarFoto" });
                OpcoesTipoEnvioApolice.Add(new ChaveValorViewModel(new ChaveValor { Key = "EscolherGaleria", Value = "Escolher Galeria" }) { IsSelected = TipoEnvioApolice?.Key == "EscolherGaleria" });
                OpcoesTipoEnvioApolice.Add(new ChaveValorViewModel(new ChaveValor { Key = "Digitar", Value = "Digitar documentos (Apólice, Código C.I.)" }) { IsSelected = TipoEnvioApolice?.Key == "Digitar" });

                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesTipoApolice");
            }
        }

        /// <summary>
        /// Raised so the page can leave the form and return to its main screen.
        /// </summary>
        async Task GoBackToMainPage()
        {
            await GoBackToMain?.Invoke();
        }

        /// <summary>
        /// Moving between steps is left to the page's handlers; the view model only raises the
        /// events.
        /// </summary>
        internal async Task PreviousStep()
        {
            await OnPreviousStep?.Invoke();
        }

        internal async Task NextStep()
        {
            await OnNextStep?.Invoke();
        }

        /// <summary>
        /// Returns true once the connection is active, and false after the user cancels, in which
        /// case GoBackToMain is also raised.
        /// </summary>
        public async Task<bool> CheckInternet()
        {
            bool isConnected = true;
            
            // DisplayAlert returns true for "Tentar Novamente", so the prompt repeats for as long
            // as the user retries and InternetActive is still false; when the connection is
            // already up, no prompt is shown.
            while (isConnected && !InternetActive)
            {
                isConnected = await Application.Current.MainPage.DisplayAlert("Atenção", "Sua internet parece inativa, não é possível seguir com seu cadastro sem uma conexão de internet.", "Tentar Novamente", "Cancelar");
            }

            if (!isConnected)
            {
                GoBackToMain?.Invoke();
            }
            return isConnected;
        }

        /// <summary>
        /// Errors are logged and rethrown, so the caller can tell a failed upload from a
        /// successful one; IsBusy is always reset.
        /// </summary>
        internal async Task EnviarDadosRenovacao()
        {
            try
            {
                IsBusy = true;
                // Guid.Parse throws a FormatException when the quote's Chave is not a GUID, and
                // that exception goes through the logging catch below.
                DadosRenovacao dadosRenovacao = new DadosRenovacao()
                {
                    Chave = Guid.Parse(cotacao.Chave),
                    PerfilId = cotacao.PerfilId,
                    CodigoCI = CodigoCI,
                    NumeroApolice = NumeroApolice
                };

                // Sends the typed fields together with the photo bytes, which are null when no
                // photo was taken or picked.
                await DependencyService.Get<IRenovacaoServices>().SalvarDadosRenovacao(dadosRenovacao, ApoliceToByteArray);
                // The quotes kept on the phone now say the policy was sent, so they are fetched anew.
                await DependencyService.Get<ICotacaoServices>().GetCotacoes(cotacao.PerfilId, cotacao.Chave, true);

                DependencyService.Get<IAnalyticsService>().TrackInfo("Dados Renovação Enviados");
                // The analytics tag runs in the background without being awaited, so its time and
                // any failure do not hold up this method.
                Task.Run(async () => await DependencyService.Get<IAnalyticsService>().SendTag("Enviou Dados Renovação", cotacao.PerfilId, Guid.Parse(cotacao.Chave)));
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando as SalvarDadosCompra ");
                throw;
            }
            finally { IsBusy = false; }
        }
    }
}
