/*
 * Drives a multi-step checkout for one chosen insurance quote. It collects card, debit-account,
 * billing-address, identity-document and vehicle-document input, and fills the option lists that
 * the pickers bind to. It finishes by storing a purchase record locally and sending it, with any
 * vehicle-document photo, to the checkout service. Moving between steps is not done here: NextStep
 * and PreviousStep raise OnNextStep and OnPreviousStep, and the subscriber performs the move. Each
 * text-input setter recomputes the inherited IsEnabled flag from its own step's check, so the
 * field edited last decides the button state. Several loaders use the inherited IsBusy flag as a
 * shared reentrancy guard.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using PerfilApi.Domain.Extensions;
using PerfilApi.Domain.Model;
using Cotacao = PerfilApi.Domain.Model.Cotacao;
using Perfil = PerfilApi.Domain.Entities.Perfil;
using PerfilApi.Domain.Validator;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Extensions;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SeguroApp.ViewModels.Formularios
{
    public class CheckoutPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Public fields that this class never reads or writes; whatever handles the step events
        /// owns their values.
        /// </summary>
        public int ActualStep;
        public int MaxStep;

        /// <summary>
        /// Raised by NextStep, which is reached from NextCommand, card selection and a successful
        /// photo capture or pick.
        /// </summary>
        public event OnNextStep OnNextStep;

        public event OnPreviousStep OnPreviousStep;

        /// <summary>
        /// Bound progress text. Nothing in this class assigns it, so it stays empty unless set from
        /// outside.
        /// </summary>
        private string totalStepsToComplete = string.Empty;

        public string TotalStepsToComplete
        {
            get { return totalStepsToComplete; }
            set { SetProperty(ref totalStepsToComplete, value); }
        }

        private bool showNextButton = true;
        private string previousSource = string.Empty;
        private string nextText = string.Empty;
        /// <summary>
        /// Backing field for ProgressValue, whose setter compares before notifying, so assigning
        /// the current value raises no change event.
        /// </summary>
        private float progressvalue;

        /// <summary>
        /// The quote being bought. Prices, coverage fields, payment forms, installment tables and
        /// the bank-lookup name are all read from it.
        /// </summary>
        public Cotacao Cotacao;

        /// <summary>
        /// Raised by CheckInternet when the user gives up retrying without a connection.
        /// </summary>
        public event GoBackToMain GoBackToMain;

        public float ProgressValue
        {
            get => progressvalue;
            set
            {
                if (progressvalue != value)
                {
                    progressvalue = value;
                    OnPropertyChanged("ProgressValue");
                }
            }
        }
        public string PreviousSource
        {
            get { return previousSource; }
            set { SetProperty(ref previousSource, value); }
        }

        public string NextText
        {
            get { return nextText; }
            set { SetProperty(ref nextText, value); }
        }

        /// <summary>
        /// Seeded from the quote in the constructor. Like ProgressValue, it notifies only when the
        /// string actually changes.
        /// </summary>
        public string ValorAVista
        {
            get => valorAVista;
            set
            {
                if (valorAVista != value)
                {
                    valorAVista = value;
                    OnPropertyChanged("ValorAVista");
                }
            }
        }
        private string valorAVista;
        /// <summary>
        /// Summary of the quote, built once in the constructor and attached as Detalhes to every
        /// conversion metric. Later edits to Cotacao are not reflected in it.
        /// </summary>
        private string cotacaoText = "";
        /// <summary>
        /// Wires the commands, creates every option collection and loads the buyer's profile by the
        /// quote's PerfilId. SalvarDadosCompra and SendMetricaConversao read perfil.Chave and
        /// perfil.Id, so they need this lookup to have found a profile.
        /// </summary>
        public CheckoutPageViewModel(INavigation navigation, Cotacao cotacao, IPerfilDB perfilAutomovelDB, TesteAB testeAB)
        {
            Navigation = navigation;
            Cotacao = cotacao;
            ValorAVista = cotacao.ValorAVista;
            // Each command wraps an async method in an async lambda, so an exception that the
            // method does not catch surfaces on the command's execution path, not to the binding.
            NextCommand = new Command(async () => await NextStep());

            // The command parameter is cast straight to TipoCartao, so the view must pass an enum
            // value. Any other type throws InvalidCastException inside the lambda.
            SelectCardCommand = new Command<object>(async tipoCartao => await SelectCard((TipoCartao)tipoCartao));

            PreviousCommand = new Command(async () => await PreviousStep());
            // The collections are created only here. The loaders below Clear and refill these same
            // instances, so controls bound to them keep working without rebinding.
            OpcoesFormaPagamento = new ObservableCollection<ChaveValorViewModel>();
            OpcoesDiasPagamento = new ObservableCollection<ChaveValorViewModel>();
            BancosDebitoEmConta = new ObservableCollection<ChaveValorViewModel>();
            OpcoesEnderecoDeCobrancaEhIgualSegurado = new ObservableCollection<ChaveValorViewModel>();
            OpcoesSeguradoResponsavelPelaCompra = new ObservableCollection<ChaveValorViewModel>();
            OpcoesProfissao = new ObservableCollection<ChaveValorViewModel>();
            OpcoesFaixaRenda = new ObservableCollection<ChaveValorViewModel>();
            OpcoesTipoDocumento = new ObservableCollection<ChaveValorViewModel>();
            OpcoesNacionalidade = new ObservableCollection<ChaveValorViewModel>();
            OpcoesResideBrasil = new ObservableCollection<ChaveValorViewModel>();
            OpcoesAnoValidadeCArtao = new ObservableCollection<ChaveValorViewModel>();
            OpcoesMesValidadeCArtao = new ObservableCollection<ChaveValorViewModel>();
            OpcoesParcelas = new ObservableCollection<ChaveValorViewModel>();
            OpcoesConfirmacaoDocumentoVeiculo = new ObservableCollection<ChaveValorViewModel>();
            perfil = perfilAutomovelDB.GetById(cotacao.PerfilId);
            // Fields are joined with Environment.NewLine and wrapped in asterisk markers. Values
            // are stringified as they are at construction time.
            cotacaoText = $"Clicou em Detalhes: *Seguradora:* {cotacao.Seguradora}," + Environment.NewLine +
                " *Assistência:* " + cotacao.Assistencia + "," + Environment.NewLine +
                " *Franquia:* " + cotacao.Franquia + "," + Environment.NewLine +
                " *Carro Reserva:* " + cotacao.CarroReserva + "," + Environment.NewLine +
                " *Cobertura:* " + cotacao.Cobertura + "," + Environment.NewLine +
                " *Danos Corporais:* " + cotacao.DanosCorporais + "," + Environment.NewLine +
                " *Danos Materiais:* " + cotacao.DanosMateriais + "," + Environment.NewLine +
                " *Danos Morais:* " + cotacao.DanosMorais + "," + Environment.NewLine +
                " *Vidros:* " + cotacao.Vidros + "," + Environment.NewLine +
                " *Valor:* " + cotacao.Preco + "," + Environment.NewLine;
            this.testeAB = testeAB;
        }

        /// <summary>
        /// Returns false when the profile, its insured vehicle or the plate is null, and when the
        /// plate is empty. Only a non-empty plate yields true.
        /// </summary>
        internal bool PossuiPlacaNoPerfil()
        {
            return !string.IsNullOrEmpty(perfil?.VeiculoSegurado?.Placa);
        }

        /// <summary>
        /// Photo-from-gallery path for the vehicle document. It records a metric, initializes the
        /// media plugin, checks gallery support, lets the user pick, stores a preview source and
        /// raw bytes, enables Next and advances. Every exception is logged and swallowed, so
        /// callers always see normal completion.
        /// </summary>
        internal async Task EscolherFoto()
        {
            try
            {
                // The metric task is started without being awaited, so a slow analytics call does
                // not hold up the picker.
                Task.Run(() => SendMetricaConversao("Entrou em escolher imagem veículo"));
                await CrossMedia.Current.Initialize();

                // When the gallery is not supported, an alert is shown and the method returns with
                // IsEnabled and the current step unchanged.
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await Application.Current.MainPage.DisplayAlert("Ops", "Galeria de fotos não suportada.", "OK");
                    return;
                }
                var file = await CrossMedia.Current.PickPhotoAsync();

                // A null result means the user cancelled the picker. The method returns silently
                // without advancing or enabling Next.
                if (file == null)
                    return;

                // The preview receives a stream factory, not an open stream. The bytes sent to the
                // checkout service are read separately on the next statement.
                DocumentoVeiculo = ImageSource.FromStream(() =>
                {
                    var stream = file.GetStream();
                    file.Dispose();
                    return stream;
                });
                // These bytes are what SalvarDadosCompra passes to the checkout service alongside
                // the purchase data.
                DocumentoVeiculoToByteArray = file.GetStream().ConvertToByteArray();

                // A captured photo counts as completing the step, so Next is enabled before
                // advancing.
                IsEnabled = true;
                await NextStep();
            }
            catch (Exception ex)
            {
                // Only logged. The user sees no message and the step does not change.
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro EscolherFoto_Clicked");
            }
        }

        /// <summary>
        /// Camera counterpart of EscolherFoto. It follows the same sequence but requires both
        /// take-photo support and an available camera before opening it.
        /// </summary>
        internal async Task TirarFoto()
        {
            try
            {
                Task.Run(() => SendMetricaConversao("Entrou em tirar foto documento veículo"));
                await CrossMedia.Current.Initialize();

                // Both conditions must hold. A device that supports capture but reports no camera
                // gets the same alert and early return.
                if (!CrossMedia.Current.IsTakePhotoSupported || !CrossMedia.Current.IsCameraAvailable)
                {
                    await Application.Current.MainPage.DisplayAlert("Ops", "Nenhuma câmera detectada", "OK");
                    return;
                }

                // The shot is also saved to the device album under the given directory name, and
                // the user may crop it. Image rotation is requested from the plugin.
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    SaveToAlbum = true,
                    Directory = "BuscadorSeguros",
                    AllowCropping = true,
                    RotateImage = true
                });

                // Null when the user backs out of the camera. Nothing changes in that case.
                if (file == null)
                    return;

                DocumentoVeiculo = ImageSource.FromStream(() =>
                {
                    var stream = file.GetStream();
                    file.Dispose();
                    return stream;
                });
                DocumentoVeiculoToByteArray = file.GetStream().ConvertToByteArray();

                IsEnabled = true;

                await NextStep();
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro TirarFoto_Clicked");
            }
        }

        public Cotacao cotacao;

        /// <summary>
        /// Bound to the Next button. It only raises OnNextStep and performs no validation of its
        /// own.
        /// </summary>
        public ICommand NextCommand { get; set; }

        public ICommand SelectCardCommand { get; set; }

        /// <summary>
        /// Método responsável por selecionar o cartão
        /// </summary>
        private async Task SelectCard(TipoCartao tipoCartao)
        {
            // The brand is stored before advancing, so SalvarDadosCompra picks it up. The switch
            // only sends a metric for Visa, Master and Elo. Any other value sends none but still
            // advances.
            TipoCartao = tipoCartao;
            switch (tipoCartao)
            {
                case PerfilApi.Domain.Entities.Enums.TipoCartao.Visa:
                    Task.Run(() => SendMetricaConversao("Selecionou Banceira Visa"));
                    break;
                case PerfilApi.Domain.Entities.Enums.TipoCartao.Master:
                    Task.Run(() => SendMetricaConversao("Selecionou Banceira Master"));
                    break;
                case PerfilApi.Domain.Entities.Enums.TipoCartao.Elo:
                    Task.Run(() => SendMetricaConversao("Selecionou Banceira Elo"));
                    break;
            }
            await NextStep();
        }

        /// <summary>
        /// Bound to the Back button. It raises OnPreviousStep with no checks.
        /// </summary>
        public ICommand PreviousCommand { get; set; }


        /// <summary>
        /// Only checks that number, printed name and expiry string are non-empty. It does not check
        /// their format. Example: number and name filled but CardExpirationDate empty gives false.
        /// </summary>
        public bool IsCardValid
        {
            get => !string.IsNullOrEmpty(NumeroCartao) && !string.IsNullOrEmpty(NomeImpressoCartao) && !string.IsNullOrEmpty(CardExpirationDate);
        }

        /// <summary>
        /// Unlike the text fields, the picker-backed properties do not touch IsEnabled in their
        /// setters. These flags expose whether a selection exists.
        /// </summary>
        public bool IsDiaSelecionado
        {
            get => DiaPagamento != null;
        }

        public bool IsBancoSelecionado
        {
            get => BancoDebitoEmConta != null;
        }

        /// <summary>
        /// All three debit-account fields must be non-empty. Each of their setters reassigns
        /// IsEnabled from this check.
        /// </summary>
        public bool IsDebitoValid
        {
            get => !string.IsNullOrEmpty(Agencia) && !string.IsNullOrEmpty(ContaCorrente) && !string.IsNullOrEmpty(CPFTitular);
        }

        public bool IsParcelaSelecionado
        {
            get => Parcela != null;
        }

        /// <summary>
        /// Needs both a chosen document type and a non-empty document number.
        /// </summary>
        public bool IsDocumentoPreenchido
        {
            get => TipoDocumento != null && !string.IsNullOrEmpty(Documento);
        }

        /// <summary>
        /// Renavam is not part of this check. Its setter uses ValidaRENAVAM on its own instead.
        /// </summary>
        public bool IsDocumentoVeiculoPreenchido
        {
            get => !string.IsNullOrEmpty(Placa) && !string.IsNullOrEmpty(Chassi);
        }

        /// <summary>
        /// Only the street number is required. The Complemento setter also uses this check, so its
        /// own content never affects the result.
        /// </summary>
        public bool IsEnderecoPreenchido
        {
            get => !string.IsNullOrEmpty(NumeroEnderecoCobranca);
        }

        /// <summary>
        /// Captura a opção de forma de pagamento selecionada
        /// </summary>
        ChaveValorViewModel formaPagamento;

        /// <summary>
        /// Key is the string form of the quote's payment-form key. GetParcelas branches on it, and
        /// SalvarDadosCompra converts it back with Convert.ToInt32.
        /// </summary>
        public ChaveValorViewModel FormaPagamento
        {
            get
            {
                return formaPagamento;
            }
            set
            {
                SetProperty(ref formaPagamento, value);
            }
        }

        private ChaveValorViewModel bancoDebitoEmConta;

        /// <summary>
        /// The loader puts the bank code in Key, the insurer name in KeyId and the display name in
        /// Value. SalvarDadosCompra stores Key as NomeBanco.
        /// </summary>
        public ChaveValorViewModel BancoDebitoEmConta
        {
            get
            {
                return bancoDebitoEmConta;
            }
            set
            {
                SetProperty(ref bancoDebitoEmConta, value);
            }
        }

        private ChaveValorViewModel diaPagamento;

        /// <summary>
        /// Key is a day from "1" to "31". It is converted to int as DiaVencimento on save, with 0
        /// when nothing is chosen.
        /// </summary>
        public ChaveValorViewModel DiaPagamento
        {
            get
            {
                return diaPagamento;
            }
            set
            {
                SetProperty(ref diaPagamento, value);
            }
        }


        private ChaveValorViewModel oEnderecoDeCobrancaEhIgualSegurado;

        /// <summary>
        /// Key is "sim" or "nao", matching the options built in
        /// GetOpcoesEnderecoDeCobrancaEhIgualSegurado.
        /// </summary>
        public ChaveValorViewModel OEnderecoDeCobrancaEhIgualSegurado
        {
            get
            {
                return oEnderecoDeCobrancaEhIgualSegurado;
            }
            set
            {
                SetProperty(ref oEnderecoDeCobrancaEhIgualSegurado, value);
            }
        }

        private ChaveValorViewModel resideBrasil;

        /// <summary>
        /// Key is "sim" or "nao", matching GetOpcoesResideBrasil.
        /// </summary>
        public ChaveValorViewModel ResideBrasil
        {
            get
            {
                return resideBrasil;
            }
            set
            {
                SetProperty(ref resideBrasil, value);
            }
        }

        private ChaveValorViewModel seguradoResponsavelPelaCompra;

        /// <summary>
        /// Key is "sim" or "nao", matching GetOpcoesSeguradoResponsavelPelaCompra.
        /// </summary>
        public ChaveValorViewModel SeguradoResponsavelPelaCompra
        {
            get
            {
                return seguradoResponsavelPelaCompra;
            }
            set
            {
                SetProperty(ref seguradoResponsavelPelaCompra, value);
            }
        }

        private ChaveValorViewModel profissao;

        /// <summary>
        /// Its Key is saved as Profissao in the purchase record. GetOpcoesProfissao moves the
        /// matching option to the top.
        /// </summary>
        public ChaveValorViewModel Profissao
        {
            get
            {
                return profissao;
            }
            set
            {
                SetProperty(ref profissao, value);
            }
        }

        private ChaveValorViewModel faixaRenda;

        /// <summary>
        /// Key is one of "2500", "5000", "10000" or "Acima10000", as built in GetOpcoesFaixaRenda.
        /// </summary>
        public ChaveValorViewModel FaixaRenda
        {
            get
            {
                return faixaRenda;
            }
            set
            {
                SetProperty(ref faixaRenda, value);
            }
        }

        private ChaveValorViewModel tipoDocumento;

        /// <summary>
        /// Key is "RG", "RNE" or "Classe". It is saved as TipoDocumento and also required by
        /// IsDocumentoPreenchido.
        /// </summary>
        public ChaveValorViewModel TipoDocumento
        {
            get
            {
                return tipoDocumento;
            }
            set
            {
                SetProperty(ref tipoDocumento, value);
            }
        }

        private ChaveValorViewModel nacionalidade;

        /// <summary>
        /// Besides user selection, AlteraCamposRNE and AlteraCamposRG overwrite this with a
        /// key-only option.
        /// </summary>
        public ChaveValorViewModel Nacionalidade
        {
            get
            {
                return nacionalidade;
            }
            set
            {
                SetProperty(ref nacionalidade, value);
            }
        }

        private ChaveValorViewModel confirmacaoDocumentoVeiculo;

        /// <summary>
        /// Key is "TirarFoto", "EscolherGaleria" or "Digitar", as built in
        /// GetOpcoesConfirmacaoDocumentoVeiculo.
        /// </summary>
        public ChaveValorViewModel ConfirmacaoDocumentoVeiculo
        {
            get
            {
                return confirmacaoDocumentoVeiculo;
            }
            set
            {
                SetProperty(ref confirmacaoDocumentoVeiculo, value);
            }
        }
        /// <summary>
        /// Lista de Soluções de Pagamento disponíveis
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesFormaPagamento { get; set; }

        public ObservableCollection<ChaveValorViewModel> OpcoesNacionalidade { get; set; }
        public ObservableCollection<ChaveValorViewModel> OpcoesTipoDocumento { get; set; }

        /// <summary>
        /// Lista de Dias Disponíveis para pagamento
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesDiasPagamento { get; set; }

        /// <summary>
        /// Lista de Parcelas disponíveis para pagamento
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesParcelas { get; set; }

        /// <summary>
        /// Lista de Bancos disponíveis
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> BancosDebitoEmConta { get; set; }

        /// <summary>
        /// Lista de Opções para endereço de cobrança ser o mesmo do segurado
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesEnderecoDeCobrancaEhIgualSegurado { get; set; }

        /// <summary>
        /// Lista de Opções para informar se reside no Brasil
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesResideBrasil { get; set; }

        /// <summary>
        /// Lista de Opções para informar se segurado é responsável pfela compra
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesSeguradoResponsavelPelaCompra { get; set; }

        /// <summary>
        /// Lista de Opções para informar a profissão do solicitante
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesProfissao { get; set; }

        /// <summary>
        /// Lista de Opcões para informar faixa de renda do solicitante
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesFaixaRenda { get; set; }

        public ObservableCollection<ChaveValorViewModel> OpcoesAnoValidadeCArtao { get; set; }
        public ObservableCollection<ChaveValorViewModel> OpcoesMesValidadeCArtao { get; set; }
        public ObservableCollection<ChaveValorViewModel> OpcoesConfirmacaoDocumentoVeiculo { get; set; }
        /// <summary>
        /// Both services are resolved from DependencyService on every access rather than cached.
        /// </summary>
        public ICheckoutServices checkoutServices { get => DependencyService.Get<ICheckoutServices>(); }
        public IChaveValorService chaveValorService { get => DependencyService.Get<IChaveValorService>(); }

        private ChaveValorViewModel anoValidadeCArtao;
        /// <summary>
        /// Key is a four-digit year string from GetOpcoesAnoValidadeCartao, or the part after the
        /// slash when restored from cache.
        /// </summary>
        public ChaveValorViewModel AnoValidadeCArtao
        {
            get
            {
                return anoValidadeCArtao;
            }
            set
            {
                SetProperty(ref anoValidadeCArtao, value);
            }
        }
        private ChaveValorViewModel mesValidadeCArtao;
        private string nomeImpressoCartao;
        private string orgaoExpedidor;
        private string documento;
        private string cardExpirationDate;
        private string numeroCartao;
        private string numeroEnderecoCobranca;
        private string agencia;
        private string contaCorrente;
        private string cepCobranca;
        private string dataExpedicao;
        private string labelDataExpedicao;
        private string placa;
        private string chassi;
        private string renavam;
        private string cpfTitular;
        private string complemento;

        /// <summary>
        /// Key is a month string without leading zero ("1" to "12"), or the part before the slash
        /// when restored from cache.
        /// </summary>
        public ChaveValorViewModel MesValidadeCArtao
        {
            get
            {
                return mesValidadeCArtao;
            }
            set
            {
                SetProperty(ref mesValidadeCArtao, value);
            }
        }

        private ChaveValorViewModel parcela;
        private ImageSource documentoVeiculo;

        /// <summary>
        /// The three card text setters all reassign IsEnabled from IsCardValid, so the button
        /// reflects all three fields after any one of them changes.
        /// </summary>
        public string NomeImpressoCartao
        {
            get
            {
                return nomeImpressoCartao;
            }
            set
            {
                SetProperty(ref nomeImpressoCartao, value);
                IsEnabled = IsCardValid;
            }
        }

        public string CardExpirationDate
        {
            get
            {
                return cardExpirationDate;
            }
            set
            {
                SetProperty(ref cardExpirationDate, value);
                IsEnabled = IsCardValid;
            }
        }

        /// <summary>
        /// Together with Agencia and ContaCorrente, feeds IsDebitoValid on every change.
        /// </summary>
        public string CPFTitular
        {
            get
            {
                return cpfTitular;
            }
            set
            {
                SetProperty(ref cpfTitular, value);
                IsEnabled = IsDebitoValid;
            }
        }

        public string Complemento
        {
            get
            {
                return complemento;
            }
            set
            {
                SetProperty(ref complemento, value);
                IsEnabled = IsEnderecoPreenchido;
            }
        }

        /// <summary>
        /// Placa and Chassi both reassign IsEnabled from IsDocumentoVeiculoPreenchido, so Next
        /// turns on only once both are filled.
        /// </summary>
        public string Placa
        {
            get
            {
                return placa;
            }
            set
            {
                SetProperty(ref placa, value);
                IsEnabled = IsDocumentoVeiculoPreenchido;
            }
        }

        public string Chassi
        {
            get
            {
                return chassi;
            }
            set
            {
                SetProperty(ref chassi, value);
                IsEnabled = IsDocumentoVeiculoPreenchido;
            }
        }

        /// <summary>
        /// Here IsEnabled comes from ValidaRENAVAM alone, so on a screen that also shows plate and
        /// chassis, the last field edited decides the button state.
        /// </summary>
        public string Renavam
        {
            get
            {
                return renavam;
            }
            set
            {
                SetProperty(ref renavam, value);
                IsEnabled = ValidaRENAVAM.IsValid(renavam);
            }
        }

        /// <summary>
        /// IsEnabled follows ValidaOrgaoExpedidor for the current text.
        /// </summary>
        public string OrgaoExpedidor
        {
            get
            {
                return orgaoExpedidor;
            }
            set
            {
                SetProperty(ref orgaoExpedidor, value);
                IsEnabled = ValidaOrgaoExpedidor.IsValid(orgaoExpedidor);
            }
        }

        /// <summary>
        /// Reassigns IsEnabled from IsDocumentoPreenchido, which also needs TipoDocumento to be
        /// chosen.
        /// </summary>
        public string Documento
        {
            get
            {
                return documento;
            }
            set
            {
                SetProperty(ref documento, value);
                IsEnabled = IsDocumentoPreenchido;
            }
        }

        public string NumeroCartao
        {
            get
            {
                return numeroCartao;
            }
            set
            {
                SetProperty(ref numeroCartao, value);
                IsEnabled = IsCardValid;
            }
        }

        public string NumeroEnderecoCobranca
        {
            get
            {
                return numeroEnderecoCobranca;
            }
            set
            {
                SetProperty(ref numeroEnderecoCobranca, value);
                IsEnabled = IsEnderecoPreenchido;
            }
        }

        public string Agencia
        {
            get
            {
                return agencia;
            }
            set
            {
                SetProperty(ref agencia, value);
                IsEnabled = IsDebitoValid;
            }
        }

        public string ContaCorrente
        {
            get
            {
                return contaCorrente;
            }
            set
            {
                SetProperty(ref contaCorrente, value);
                IsEnabled = IsDebitoValid;
            }
        }

        /// <summary>
        /// IsEnabled follows ValidaCEP. PreencherCepIgualSegurado goes through this setter, so a
        /// copied CEP is validated the same way as a typed one.
        /// </summary>
        public string CepCobranca
        {
            get
            {
                return cepCobranca;
            }
            set
            {
                SetProperty(ref cepCobranca, value);
                IsEnabled = ValidaCEP.IsValid(cepCobranca);
            }
        }

        /// <summary>
        /// Kept and sent as the raw string. ValidaData.IsDate only decides whether Next is enabled.
        /// </summary>
        public string DataExpedicao
        {
            get
            {
                return dataExpedicao;
            }
            set
            {
                SetProperty(ref dataExpedicao, value);
                IsEnabled = ValidaData.IsDate(dataExpedicao);
            }
        }

        /// <summary>
        /// Caption for the date field, switched by the AlteraCampos methods according to document
        /// type.
        /// </summary>
        public string LabelDataExpedicao
        {
            get
            {
                return labelDataExpedicao;
            }
            set
            {
                SetProperty(ref labelDataExpedicao, value);
            }
        }

        /// <summary>
        /// Key is the installment count as a string. It is converted with Convert.ToInt32 on save,
        /// with 0 when nothing is selected.
        /// </summary>
        public ChaveValorViewModel Parcela
        {
            get
            {
                return parcela;
            }
            set
            {
                SetProperty(ref parcela, value);
            }
        }

        public ImageSource DocumentoVeiculo
        {
            get => documentoVeiculo;
            set
            {
                SetProperty(ref documentoVeiculo, value);
            }
        }

        /// <summary>
        /// Null until a photo is taken or picked. It is passed to the checkout service as it
        /// stands.
        /// </summary>
        private byte[] DocumentoVeiculoToByteArray { get; set; }

        public bool ShowNextButton
        {
            get { return showNextButton; }
            set { SetProperty(ref showNextButton, value); }
        }

        /// <summary>
        /// Null until a brand is chosen in SelectCard or restored by GetDadosCompraCache.
        /// </summary>
        public TipoCartao? TipoCartao { get; set; }
        private Perfil perfil;
        private TesteAB testeAB;

        private async Task GoBackToMainPage()
        {
            await GoBackToMain?.Invoke();
        }

        /// <summary>
        /// Awaits the Task returned by the event handler. With several subscribers, the delegate
        /// invocation returns only the last handler's Task.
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
        /// Keeps alerting while the device is offline and the user taps retry, rechecking
        /// InternetActive after each alert. Example: offline, retry, still offline, cancel gives
        /// two alerts, raises GoBackToMain and returns false. Online from the start gives no alert
        /// and returns true.
        /// </summary>
        public async Task<bool> CheckInternet()
        {
            var ret = true;
            while (ret && InternetActive == false)
            {
                ret = await Application.Current.MainPage.DisplayAlert(
                    "Atenção",
                    "Sua internet parece inativa, não é possível seguir com seu cadastro sem uma conexão de internet.",
                    "Tentar Novamente",
                    "Cancelar");
            }
            // The handler's Task is not awaited, so false is returned while the navigation back
            // may still be running.
            if (ret == false)
                GoBackToMain?.Invoke();

            return ret;
        }

        /// <summary>
        /// Método responsavel por preencher o cep do segurado caso opcao onde cep for diferente do segurado nao seja selecionada
        /// </summary>
        public void PreencherCepIgualSegurado()
        {
            // Any null along profile, insured person or residence CEP assigns null, which still
            // passes through the CEP validator in the setter.
            CepCobranca = perfil?.Segurado?.CepResidencia;
        }


        /// <summary>
        /// For an RNE document, the date caption becomes "Validade" and nationality is forced to
        /// the "Estrangeiro" key. GetOpcoesNacionalidade then marks that option selected.
        /// </summary>
        internal void AlteraCamposRNE()
        {
            LabelDataExpedicao = "Validade";
            Nacionalidade = new ChaveValorViewModel(new ChaveValor { Key = "Estrangeiro", Value = "Estrangeiro" });
        }

        /// <summary>
        /// For RG, the caption switches to the issue-date wording and nationality is forced to the
        /// "Brasileiro" key.
        /// </summary>
        internal void AlteraCamposRG()
        {
            LabelDataExpedicao = "Data de Expedição ";
            Nacionalidade = new ChaveValorViewModel(new ChaveValor { Key = "Brasileiro", Value = "Brasileiro" });
        }

        /// <summary>
        /// Only the caption changes. Any nationality set earlier by the RNE or RG variants is left
        /// as it is.
        /// </summary>
        internal void AlteraCamposClasse()
        {
            LabelDataExpedicao = "Data de Expedição ";
        }

        /// <summary>
        /// Rebuilds the payment-form list from the quote's default forms, converting each key to a
        /// string and marking the one whose key equals FormaPagamento.Key. The whole body runs
        /// synchronously. The awaited completed task only gives the method its async shape.
        /// </summary>
        internal async Task GetOpcoesFormaPagamento()
        {
            try
            {
                OpcoesFormaPagamento.Clear();
                foreach (var item in Cotacao.FormasPagamentoPadrao)
                {
                    OpcoesFormaPagamento.Add(new ChaveValorViewModel(new ChaveValor { Key = item.Key.ToString(), Value = item.Value })
                    {
                        IsSelected = FormaPagamento?.Key == item.Key.ToString()
                    });
                }
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesFormaPagamento");
            }
        }

        /// <summary>
        /// Three fixed options. IsSelected is recomputed from the current TipoDocumento each time,
        /// so reloading after a selection keeps the mark.
        /// </summary>
        internal async Task GetOpcoesTipoDocumento()
        {
            try
            {
                OpcoesTipoDocumento.Clear();
                OpcoesTipoDocumento.Add(new ChaveValorViewModel(new ChaveValor { Key = "RG", Value = "R.G" })
                {
                    IsSelected = TipoDocumento?.Key == "RG"
                });

                OpcoesTipoDocumento.Add(new ChaveValorViewModel(new ChaveValor { Key = "RNE", Value = "R.N.E" })
                {
                    IsSelected = TipoDocumento?.Key == "RNE"
                });

                OpcoesTipoDocumento.Add(new ChaveValorViewModel(new ChaveValor { Key = "Classe", Value = "Classe" })
                {
                    IsSelected = TipoDocumento?.Key == "Classe"
                });

                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesFormaPagamento");
            }
        }

        /// <summary>
        /// Two fixed nationality options. A nationality forced by AlteraCamposRNE or AlteraCamposRG
        /// is marked here by key.
        /// </summary>
        internal async Task GetOpcoesNacionalidade()
        {
            try
            {
                OpcoesNacionalidade.Clear();
                OpcoesNacionalidade.Add(new ChaveValorViewModel(new ChaveValor { Key = "Brasileiro", Value = "Brasileiro" })
                {
                    IsSelected = Nacionalidade?.Key == "Brasileiro"
                });

                OpcoesNacionalidade.Add(new ChaveValorViewModel(new ChaveValor { Key = "Estrangeiro", Value = "Estrangeiro" })
                {
                    IsSelected = Nacionalidade?.Key == "Estrangeiro"
                });

                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesFormaPagamento");
            }
        }

        /// <summary>
        /// Each key is the range's upper bound, except the open-ended last one. Example: Key "5000"
        /// is displayed as "De 2.500 até 5.000".
        /// </summary>
        internal async Task GetOpcoesFaixaRenda()
        {
            try
            {
                OpcoesFaixaRenda.Clear();
                OpcoesFaixaRenda.Add(new ChaveValorViewModel(new ChaveValor { Key = "2500", Value = "Até 2.500" })
                {
                    IsSelected = FaixaRenda?.Key == "2500"
                });

                OpcoesFaixaRenda.Add(new ChaveValorViewModel(new ChaveValor { Key = "5000", Value = "De 2.500 até 5.000" })
                {
                    IsSelected = FaixaRenda?.Key == "5000"
                });

                OpcoesFaixaRenda.Add(new ChaveValorViewModel(new ChaveValor { Key = "10000", Value = "De 5.000 até 10.000" })
                {
                    IsSelected = FaixaRenda?.Key == "10000"
                });

                OpcoesFaixaRenda.Add(new ChaveValorViewModel(new ChaveValor { Key = "Acima10000", Value = "Acima de 10.000" })
                {
                    IsSelected = FaixaRenda?.Key == "Acima10000"
                });

                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesFaixaRenda");
            }
        }

        /// <summary>
        /// Offers three ways to supply the vehicle document: camera, gallery or typed data.
        /// </summary>
        internal async Task GetOpcoesConfirmacaoDocumentoVeiculo()
        {
            try
            {
                OpcoesConfirmacaoDocumentoVeiculo.Clear();
                OpcoesConfirmacaoDocumentoVeiculo.Add(
                    new ChaveValorViewModel(new ChaveValor { Key = "TirarFoto", Value = "Tirar Foto" })
                    {
                        IsSelected = ConfirmacaoDocumentoVeiculo?.Key == "TirarFoto"
                    });

                OpcoesConfirmacaoDocumentoVeiculo.Add(
                    new ChaveValorViewModel(new ChaveValor { Key = "EscolherGaleria", Value = "Escolher Galeria" })
                    {
                        IsSelected = ConfirmacaoDocumentoVeiculo?.Key == "EscolherGaleria"
                    });

                OpcoesConfirmacaoDocumentoVeiculo.Add(
                    new ChaveValorViewModel(new ChaveValor { Key = "Digitar", Value = "Digitar documentos (Renavam, Chassi etc..)" })
                    {
                        IsSelected = ConfirmacaoDocumentoVeiculo?.Key == "Digitar"
                    });

                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesConfirmacaoDocumentoVeiculo");
            }

        }

        /// <summary>
        /// Uses IsBusy as a guard. If any guarded loader or SalvarDadosCompra has it set, this
        /// returns at once and leaves the list as it was, possibly empty. The finally clears the
        /// flag even after an error.
        /// </summary>
        internal async Task GetOpcoesEnderecoDeCobrancaEhIgualSegurado()
        {
            if (IsBusy == true)
            {
                return;
            }
            IsBusy = true;
            try
            {
                OpcoesEnderecoDeCobrancaEhIgualSegurado.Clear();
                OpcoesEnderecoDeCobrancaEhIgualSegurado.Add(new ChaveValorViewModel(new ChaveValor { Key = "sim", Value = "SIM" })
                {
                    IsSelected = OEnderecoDeCobrancaEhIgualSegurado?.Key == "sim"
                });

                OpcoesEnderecoDeCobrancaEhIgualSegurado.Add(new ChaveValorViewModel(new ChaveValor { Key = "nao", Value = "NÃO" })
                {
                    IsSelected = OEnderecoDeCobrancaEhIgualSegurado?.Key == "nao"
                });

                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesEnderecoDeCobrancaEhIgualSegurado");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same guarded pattern as the billing-address loader, with its own sim/nao options.
        /// </summary>
        internal async Task GetOpcoesResideBrasil()
        {
            if (IsBusy == true)
            {
                return;
            }
            IsBusy = true;
            try
            {
                OpcoesResideBrasil.Clear();
                OpcoesResideBrasil.Add(new ChaveValorViewModel(new ChaveValor { Key = "sim", Value = "SIM" })
                {
                    IsSelected = ResideBrasil?.Key == "sim"
                });

                OpcoesResideBrasil.Add(new ChaveValorViewModel(new ChaveValor { Key = "nao", Value = "NÃO" })
                {
                    IsSelected = ResideBrasil?.Key == "nao"
                });

                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesResideBrasil");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same guarded pattern again. Calling two guarded loaders concurrently lets only the first
        /// one fill its list.
        /// </summary>
        internal async Task GetOpcoesSeguradoResponsavelPelaCompra()
        {
            if (IsBusy == true)
            {
                return;
            }
            IsBusy = true;
            try
            {
                OpcoesSeguradoResponsavelPelaCompra.Clear();
                OpcoesSeguradoResponsavelPelaCompra.Add(new ChaveValorViewModel(new ChaveValor { Key = "sim", Value = "SIM" })
                {
                    IsSelected = SeguradoResponsavelPelaCompra?.Key == "sim"
                });

                OpcoesSeguradoResponsavelPelaCompra.Add(new ChaveValorViewModel(new ChaveValor { Key = "nao", Value = "NÃO" })
                {
                    IsSelected = SeguradoResponsavelPelaCompra?.Key == "nao"
                });

                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesSeguradoResponsavelPelaCompra");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Always offers days 1 through 31, whatever the month, with the day number as both key and
        /// label.
        /// </summary>
        internal async Task GetDiasDebitoEmConta()
        {
            try
            {
                OpcoesDiasPagamento.Clear();
                for (int dia = 1; dia < 32; dia++)
                {
                    OpcoesDiasPagamento.Add(new ChaveValorViewModel(new ChaveValor { Key = dia.ToString(), Value = dia.ToString() })
                    {
                        IsSelected = DiaPagamento?.Key == dia.ToString()
                    });
                }
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetDiasDebitoEmConta");
            }
        }

        /// <summary>
        /// Fills installment options for the chosen payment form. When nothing is chosen, or the
        /// key matches no branch, the list is left empty after the Clear. The labels format each
        /// value with "{0:N}", using the current culture's group separator and default decimals.
        /// </summary>
        internal async Task GetParcelas()
        {
            try
            {
                OpcoesParcelas.Clear();
                var cartaoCredito = "1";
                var boleto = "2";
                var debitoEmConta = "3";
                // Keys compared against FormaPagamento.Key. They match the string form of the
                // quote's payment-form keys.
                var cartaoPorto = "4";

                if (FormaPagamento?.Key == cartaoCredito)
                {
                    // Counter counts position in enumeration order, not the installment key.
                    // Example: NumeroParcelaSemJurosCartaoDeCredito = 3 with six entries labels
                    // the first three "Sem Juros" and the rest plain.
                    var counter = 1;
                    foreach (var parcela in Cotacao.ParcelasCartaoDeCredito)
                    {
                        if (Cotacao.NumeroParcelaSemJurosCartaoDeCredito >= counter)
                        {

                            OpcoesParcelas.Add(new ChaveValorViewModel(new ChaveValor { Key = parcela.Key.ToString(), Value = string.Format(parcela.Key.ToString() + "X de {0:N} Sem Juros", parcela.Value, 11) })
                            {
                                IsSelected = Parcela?.Key == parcela.Key.ToString()
                            });
                        }
                        else
                        {
                            OpcoesParcelas.Add(new ChaveValorViewModel(new ChaveValor { Key = parcela.Key.ToString(), Value = string.Format(parcela.Key.ToString() + "X de {0:N}", parcela.Value, 11) })
                            {
                                IsSelected = Parcela?.Key == parcela.Key.ToString()
                            });
                        }

                        counter++;
                    }
                }
                else if (FormaPagamento?.Key == boleto)
                {
                    // Every boleto entry is labelled "Sem Juros", with no limit applied.
                    foreach (var parcela in Cotacao.ParcelasBoleto)
                    {
                        OpcoesParcelas.Add(new ChaveValorViewModel(new ChaveValor { Key = parcela.Key.ToString(), Value = string.Format(parcela.Key.ToString() + "X de {0:N} Sem Juros", parcela.Value, 11) })
                        {
                            IsSelected = Parcela?.Key == parcela.Key.ToString()
                        });
                    }
                }
                else if (FormaPagamento?.Key == debitoEmConta)
                {
                    // Same positional rule as the credit-card branch, using
                    // NumeroParcelaSemJurosDebitoEmConta as the limit.
                    var counter = 1;
                    foreach (var parcela in Cotacao.ParcelasDebito)
                    {
                        if (Cotacao.NumeroParcelaSemJurosDebitoEmConta >= counter)
                        {

                            OpcoesParcelas.Add(new ChaveValorViewModel(new ChaveValor { Key = parcela.Key.ToString(), Value = string.Format(parcela.Key.ToString() + "X de {0:N} Sem Juros", parcela.Value, 11) })
                            {
                                IsSelected = Parcela?.Key == parcela.Key.ToString()
                            });
                        }
                        else
                        {
                            OpcoesParcelas.Add(new ChaveValorViewModel(new ChaveValor { Key = parcela.Key.ToString(), Value = string.Format(parcela.Key.ToString() + "X de {0:N}", parcela.Value, 11) })
                            {
                                IsSelected = Parcela?.Key == parcela.Key.ToString()
                            });
                        }

                        counter++;
                    }
                }
                else if (FormaPagamento?.Key == cartaoPorto)
                {
                    // As with boleto, every entry is labelled "Sem Juros".
                    foreach (var parcela in Cotacao.ParcelasCartaoPorto)
                    {
                        OpcoesParcelas.Add(new ChaveValorViewModel(new ChaveValor { Key = parcela.Key.ToString(), Value = string.Format(parcela.Key.ToString() + "X de {0:N} Sem Juros", parcela.Value, 11) })
                        {
                            IsSelected = Parcela?.Key == parcela.Key.ToString()
                        });
                    }
                }
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetParcelas");
            }
        }

        /// <summary>
        /// Months 1 to 12, with keys lacking a leading zero. Example: March is "3", not "03", so a
        /// cached "03" would not be marked selected.
        /// </summary>
        internal async Task GetOpcoesMesValidadeCartao()
        {
            try
            {
                OpcoesMesValidadeCArtao.Clear();
                for (int mes = 1; mes < 13; mes++)
                {
                    OpcoesMesValidadeCArtao.Add(new ChaveValorViewModel(new ChaveValor { Key = mes.ToString(), Value = mes.ToString() })
                    {
                        IsSelected = MesValidadeCArtao?.Key == mes.ToString()
                    });
                }
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesMesValidadeCartao");
            }
        }

        /// <summary>
        /// Offers 20 years starting at the current UTC year. If Clock.UtcNow().Year is Y, the
        /// entries are Y through Y+19.
        /// </summary>
        internal async Task GetOpcoesAnoValidadeCartao()
        {
            try
            {
                OpcoesAnoValidadeCArtao.Clear();
                var ano = Clock.UtcNow().Year;
                var fimPeriodo = ano + 20;

                for (int i = ano; i < fimPeriodo; i++)
                {
                    OpcoesAnoValidadeCArtao.Add(new ChaveValorViewModel(new ChaveValor { Key = i.ToString(), Value = i.ToString() })
                    {
                        IsSelected = AnoValidadeCArtao?.Key == i.ToString()
                    });
                }
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesAnoValidadeCartao");
            }
        }

        internal async Task GetOpcoesProfissao()
        {
            if (IsBusy == true)
            {
                return;
            }
            IsBusy = true;
            try
            {
                OpcoesProfissao.Clear();
                var chavesValor = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("Profissao");
                // OrderByDescending on a bool puts the option matching the current Profissao first
                // (true sorts above false). The stable sort keeps the service order for the rest.
                foreach (var chaveValor in chavesValor.OrderByDescending(x => x.Key == Profissao?.Key))
                {
                    OpcoesProfissao.Add(new ChaveValorViewModel(chaveValor)
                    {
                        IsSelected = Profissao?.Key == chaveValor.Key
                    });
                }
                // Returning inside try still runs the finally, so IsBusy is cleared on success as
                // well.
                return;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesProfissao");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Guarded by IsBusy, then by CheckInternet, which may show retry alerts. If the user
        /// cancels, the list is not cleared and keeps its previous contents.
        /// </summary>
        internal async Task GetBancosDebitoEmConta()
        {
            if (IsBusy == true)
            {
                return;
            }
            IsBusy = true;
            try
            {
                if (await CheckInternet())
                {
                    BancosDebitoEmConta.Clear();

                    // Banks are looked up by the quote's NomeSeguradoraRelacaoBanco.
                    var bancos = (await checkoutServices.GetBancosDebitoEmConta(Cotacao.NomeSeguradoraRelacaoBanco)).ToList();

                    // An empty result falls back to the configured "Banco" list. Config KeyId
                    // becomes the bank code and Value the bank name, tagged with the same insurer
                    // name.
                    if (bancos.Count == 0)
                        bancos = (await chaveValorService.GetConfiguracaoByKeyId("Banco")).Select(x => new BancoSeguradora { NomeBanco = x.Value, Seguradora = Cotacao.NomeSeguradoraRelacaoBanco, CodigoBanco = x.KeyId }).ToList();

                    foreach (var banco in bancos)
                    {
                        BancosDebitoEmConta.Add(new ChaveValorViewModel(new ChaveValor { Key = banco.CodigoBanco, KeyId = banco.Seguradora, Value = banco.NomeBanco })
                        {
                            // Compares against the backing field directly, which holds the same
                            // value as BancoDebitoEmConta.
                            IsSelected = bancoDebitoEmConta?.Key == banco.CodigoBanco
                        });
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando as OpcoesRastreador ");
            }
            finally { IsBusy = false; }
        }

        /// <summary>
        /// Builds the purchase record from the inputs and the quote, stores it locally, sends it
        /// with the photo bytes, emits analytics, then marks the profile EmTransmissao. The status
        /// changes only after the service call completes without throwing. On any failure the
        /// exception is logged, a copy without the card number is logged, and the exception is
        /// rethrown, so callers must handle it.
        /// </summary>
        internal async Task SalvarDadosCompra()
        {
            // Starts as an empty record so the catch block always has something to serialize, even
            // when building dadosCompra itself throws.
            DadosCompra dadosCompralog = new DadosCompra();
            try
            {
                IsBusy = true;
                // Selection keys are converted with Convert.ToInt32, giving 0 when a key is null.
                // Example: DiaPagamento key "15" gives 15. A non-numeric key throws and lands in
                // the catch.
                var dadosCompra = new DadosCompra
                {
                    Agencia = Agencia,
                    Assistencia = Cotacao.Assistencia,
                    CarroReserva = Cotacao.CarroReserva,
                    CEP = CepCobranca,
                    Chave = perfil.Chave,
                    Cobertura = Cotacao.Cobertura,
                    ContaCorrente = ContaCorrente,
                    DanosCorporais = Cotacao.DanosCorporais,
                    DanosMateriais = Cotacao.DanosMateriais,
                    DanosMorais = Cotacao.DanosMorais,
                    DiaVencimento = DiaPagamento?.Key != null ? Convert.ToInt32(DiaPagamento.Key) : 0,
                    Franquia = Cotacao.Franquia,
                    NomeBanco = BancoDebitoEmConta?.Key,
                    IdCotacao = Cotacao.Id,
                    TipoCartao = TipoCartao,
                    NumeroCartao = NumeroCartao,
                    NumeroEndereco = NumeroEnderecoCobranca,
                    NomeCartao = NomeImpressoCartao,
                    PerfilId = perfil.Id,
                    Preco = Cotacao.Preco,
                    ValidadeCartao = CardExpirationDate,
                    Seguradora = Cotacao.Seguradora,
                    Vidros = Cotacao.Vidros,
                    Parcela = Parcela?.Key != null ? Convert.ToInt32(Parcela.Key) : 0,
                    FormaPagamento = FormaPagamento?.Value,
                    FormaPagamentoId = FormaPagamento?.Key != null ? Convert.ToInt32(FormaPagamento.Key) : 0,
                    DataCompra = Clock.UtcNow(),
                    Chassi = Chassi,
                    Placa = Placa,
                    Profissao = Profissao?.Key,
                    Renavam = Renavam,
                    TipoDocumento = TipoDocumento?.Key,
                    Documento = Documento,
                    DataExpedicao = DataExpedicao,
                    OrgaoExpedidor = OrgaoExpedidor
                };
                dadosCompralog = dadosCompra;
                // The local copy is written before the network call, so a failed send still leaves
                // it available to GetDadosCompraCache.
                DependencyService.Get<IDadosCompraDB>().AddItem(dadosCompra);

                await DependencyService.Get<ICheckoutServices>().SalvarDadosCompra(dadosCompra, DocumentoVeiculoToByteArray);

                DependencyService.Get<IAnalyticsService>().TrackInfo("Dados Adicionais Enviados");

                // Both tags run on the thread pool without being awaited. Guid.Parse runs inside
                // the lambda, so a malformed Chave faults only that background task.
                Task.Run(() =>
                {
                    return DependencyService.Get<IAnalyticsService>().SendTag("Enviou Dados Adicionais", Cotacao.PerfilId, Guid.Parse(Cotacao.Chave));
                });

                Task.Run(() =>
                {
                    return DependencyService.Get<IAnalyticsService>().SendTag("Venda On-Line", Cotacao.PerfilId, Guid.Parse(Cotacao.Chave));
                });

                // Reached only when the service call returned without throwing.
                DependencyService.Get<IPerfilDB>().UpdateStatus(perfil.Id, Status.EmTransmissao);
                DependencyService.Get<IAnalyticsService>().TrackInfo("Status Alterado para Em Transmissão");
                Task.Run(() => SendMetricaConversao("Checkout Salvo"));
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro enviando DadosCompra ");
                // The JSON round trip makes an independent copy, so clearing NumeroCartao does not
                // alter the record already stored locally.
                var dadosLog = JsonConvert.DeserializeObject<DadosCompra>(JsonConvert.SerializeObject(dadosCompralog));
                dadosLog.NumeroCartao = null;
                DependencyService.Get<IErrorService>().TrackError(JsonConvert.SerializeObject(dadosLog));
                // Rethrows with the original stack after logging. The finally still clears IsBusy.
                throw;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns the analytics task without awaiting it. It reads perfil.Chave, so it needs a
        /// loaded profile. The timestamp is local DateTime.Now, unlike the Clock.UtcNow used
        /// elsewhere.
        /// </summary>
        internal Task SendMetricaConversao(string metrica)
        {
            return DependencyService.Get<IAnalyticsService>().TrackMetricaConversao(new MetricaConversao(metrica, perfil.Chave, DateTime.Now)
            { Seguradora = Cotacao.NomeSeguradora, Franquia = Cotacao.Franquia, Detalhes = cotacaoText });
        }

        /// <summary>
        /// Restores inputs from the most recent locally saved purchase by DataCompra. It reads all
        /// stored items with no filter. Restored selections are key-only options, so the loaders
        /// mark the matching entry when they run afterwards. Because the text setters run,
        /// IsEnabled ends as IsCardValid from the NomeImpressoCartao assignment.
        /// </summary>
        internal async Task GetDadosCompraCache()
        {
            try
            {
                IsBusy = true;
                var dados = DependencyService.Get<IDadosCompraDB>().GetItems().OrderByDescending(x => x.DataCompra).FirstOrDefault();

                if (dados != null)
                {
                    Agencia = dados.Agencia;
                    CepCobranca = dados.CEP;
                    ContaCorrente = dados.ContaCorrente;
                    // A stored DiaVencimento of 0 (no day chosen) becomes key "0", which matches
                    // no day option.
                    DiaPagamento = new ChaveValorViewModel(new ChaveValor { Key = dados.DiaVencimento.ToString() });
                    BancoDebitoEmConta = new ChaveValorViewModel(new ChaveValor { Key = dados.NomeBanco });
                    TipoCartao = dados.TipoCartao;
                    NumeroCartao = dados.NumeroCartao ?? "";
                    NumeroEnderecoCobranca = dados.NumeroEndereco ?? "";
                    NomeImpressoCartao = dados.NomeCartao ?? "";

                    // Splits on '/', taking month first and year second. A value without a slash
                    // makes validade[1] throw. The catch logs it, and the fields assigned before
                    // that point stay set.
                    if (!string.IsNullOrEmpty(dados.ValidadeCartao))
                    {
                        var validade = dados.ValidadeCartao.Split('/');
                        MesValidadeCArtao = new ChaveValorViewModel(new ChaveValor { Key = validade[0] });
                        AnoValidadeCArtao = new ChaveValorViewModel(new ChaveValor { Key = validade[1] });
                    }
                    // A stored 0 becomes key "0", which matches no installment option.
                    // FormaPagamento keeps both key and label so GetParcelas can branch on it.
                    Parcela = new ChaveValorViewModel(new ChaveValor { Key = dados.Parcela.ToString() });
                    FormaPagamento = new ChaveValorViewModel(new ChaveValor { Key = dados.FormaPagamentoId.ToString(), Value = dados.FormaPagamento });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando as GetDadosCompraCache ");
            }
            finally { IsBusy = false; await Task.CompletedTask; }
        }
    }
}
