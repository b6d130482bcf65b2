/*
 * Drives one quote card built from a Perfil: the constructor formats the vehicle and insured
 * labels and wires the commands, and RefreshCard then turns the Perfil's Status and
 * CotacaoExpirada into the status image, action text, colours and button flags. The main action
 * command dispatches on that same state to continue filling in the form, recalculate, open
 * results, follow a request, or contact a consultant. GetStatusPerfil and AlterarStatusRecalculo
 * change Status and CotacaoExpirada both in the in-memory Perfil and in the local IPerfilDB. Only
 * AlterarStatusRecalculo redraws part of the card itself, so RefreshCard must run again before
 * GetStatusPerfil's changes show. Each async action raises IsLoading and clears it in a finally
 * block.
 */
using PerfilApi.Domain.DTO;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using PerfilApi.Domain.Extensions;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.DependencyServices;
using SeguroApp.Infrastructure;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.Views.Formularios;
using SeguroApp.Views.Pages;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SeguroApp.ViewModels.Formularios.Cards
{
    public class CardStatusViewModel : BaseViewModel
    {
        /// <summary>
        /// The card's data source. The reference is readonly, but GetStatusPerfil and
        /// AlterarStatusRecalculo overwrite its Status and CotacaoExpirada in place. Every Check
        /// and Preenche method reads those two fields.
        /// </summary>
        public readonly Perfil Perfil;
        private string fabricante;
        private string modelo;
        private string versao;
        private string placa;
        private string ano;
        private string combustivel;
        private string segurado;
        private string statusText;
        private Color color;
        private Color statusTextcolor;
        private bool mostraAnimacaoVeiculo;
        private bool mostraImagemVeiculo;
        private bool mostraBotaoVisualizar;
        private bool isLoading;
        private bool mostraExcluir;
        private bool mostraBotaoEditar;
        private bool mostraAnimacaoProgress;
        private bool mostraRecalcular;
        private bool mostraAnalisarProposta;
        private string imagemVeiculo;

        public string ImagemVeiculo
        {
            get => imagemVeiculo;
            set => SetProperty(ref imagemVeiculo, value);
        }

        private string imageStatus;
        private string textCommand;

        public string Fabricante
        {
            get => fabricante;
            set => SetProperty(ref fabricante, value);
        }

        public string Modelo
        {
            get => modelo;
            set => SetProperty(ref modelo, value);
        }

        public string Versao
        {
            get => versao;
            set => SetProperty(ref versao, value);
        }

        public string Placa
        {
            get => placa;
            set => SetProperty(ref placa, value);
        }

        public string Ano
        {
            get => ano;
            set => SetProperty(ref ano, value);
        }

        public string Combustivel
        {
            get => combustivel;
            set => SetProperty(ref combustivel, value);
        }

        public string Segurado
        {
            get => segurado;
            set => SetProperty(ref segurado, value);
        }

        public string StatusText
        {
            get => statusText;
            set => SetProperty(ref statusText, value);
        }

        public Color StatusColor
        {
            get => color;
            set => SetProperty(ref color, value);
        }

        public Color StatusTextcolor
        {
            get => statusTextcolor;
            set => SetProperty(ref statusTextcolor, value);
        }

        public bool MostraAnimacaoVeiculo
        {
            get => mostraAnimacaoVeiculo;
            set => SetProperty(ref mostraAnimacaoVeiculo, value);
        }

        public bool MostraImagemVeiculo
        {
            get => mostraImagemVeiculo;
            set => SetProperty(ref mostraImagemVeiculo, value);
        }

        public bool MostraBotaoVisualizar
        {
            get => mostraBotaoVisualizar;
            set => SetProperty(ref mostraBotaoVisualizar, value);
        }

        public bool MostraAnalisarProposta
        {
            get => mostraAnalisarProposta;
            set => SetProperty(ref mostraAnalisarProposta, value);
        }

        public bool IsLoading
        {
            get => isLoading;
            set => SetProperty(ref isLoading, value);
        }

        public bool MostraExcluir
        {
            get => mostraExcluir;
            set => SetProperty(ref mostraExcluir, value);
        }

        public bool MostraBotaoEditar
        {
            get => mostraBotaoEditar;
            set => SetProperty(ref mostraBotaoEditar, value);
        }

        public bool MostraAnimacaoProgress
        {
            get => mostraAnimacaoProgress;
            set => SetProperty(ref mostraAnimacaoProgress, value);
        }

        public bool MostraRecalcular
        {
            get => mostraRecalcular;
            set => SetProperty(ref mostraRecalcular, value);
        }

        public string ImageStatus
        {
            get => imageStatus;
            set => SetProperty(ref imageStatus, value);
        }

        public string TextCommand
        {
            get => textCommand;
            set => SetProperty(ref textCommand, value);
        }

        public ICommand ActionCotacaoCommand { get; set; }
        public ICommand ExcluirCotacaoCommand { get; set; }
        /// <summary>
        /// Raised only after a confirmed delete, with the deleted Perfil id, so the owner of the
        /// card list can remove or reload it.
        /// </summary>
        public event OnDeleteTapped OnRefreshTapped;

        public ICommand RecalcularCommand { get; set; }
        public ICommand AnalisarPropostaCommand { get; set; }
        public ICommand ClonarCommand { get; set; }

        /// <summary>
        /// Labels use null-conditional chains, so a Perfil without a VeiculoSegurado still builds,
        /// and the label reads just its prefix, e.g. "Placa: ". Status visuals are not set here;
        /// RefreshCard fills them in.
        /// </summary>
        public CardStatusViewModel(Perfil item, INavigation navigation)
        {
            Navigation = navigation;
            Perfil = item;

            Fabricante = $"Fabricante: {item.VeiculoSegurado?.Veiculo?.Fabricante?.Nome}";
            Modelo = $"Modelo: {item.VeiculoSegurado?.Veiculo?.Modelo}";
            Versao = $"Versão: {item.VeiculoSegurado?.Veiculo?.Versao}";
            Placa = $"Placa: {item.VeiculoSegurado?.Placa}";
            Ano = $"Ano: {item.VeiculoSegurado?.AnoFabricacao}";
            Combustivel = $"Combustível: {item.VeiculoSegurado?.Combustivel?.Value}";
            Segurado = $"Segurado: {item.Segurado?.Nome}";
            ExcluirCotacaoCommand = new Command(async () => await ExcluirCotacao());
            ActionCotacaoCommand = new Command(async () => await ExecuteCommandCotacao());

            RecalcularCommand = new Command(async () => await Recalcular());
            AnalisarPropostaCommand = new Command(async () => await AnalisarProposta());
            ClonarCommand = new Command(async () => await Clonar());

            // Any TipoVeiculo outside these four leaves ImagemVeiculo null.
            switch (item.TipoVeiculo)
            {
                case TipoVeiculo.Carro:
                    ImagemVeiculo = "carro";
                    break;
                case TipoVeiculo.Moto:
                    ImagemVeiculo = "moto";
                    break;
                case TipoVeiculo.Caminhao:
                    ImagemVeiculo = "caminhao";
                    break;
                case TipoVeiculo.Bike:
                    ImagemVeiculo = "bike";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The three steps each read Perfil directly and none uses another's output, so they can
        /// run in any order. Call this again after Perfil's status fields change.
        /// </summary>
        public void RefreshCard()
        {
            CheckImageStatus();
            CheckTextCommand();
            PreencheStatus();
        }

        /// <summary>
        /// Cases that return keep their text even when the quote is expired. Cases that break fall
        /// through to the expiry override below. For example, CotacaoPronta with CotacaoExpirada
        /// true ends as "RECALCULAR", while AguardandoConsultor with CotacaoExpirada true stays
        /// "FALAR COM CONSULTOR".
        /// </summary>
        private void CheckTextCommand()
        {
            switch (Perfil.Status)
            {
                case Status.EmPreenchimento:
                    TextCommand = "CONTINUAR PREENCHIMENTO";
                    return;
                case Status.Aguardando:
                case Status.Calculando:
                case Status.InProgress:
                case Status.AguardandoConsultor:
                case Status.ConsultorHumano:
                    TextCommand = "FALAR COM CONSULTOR";
                    return;
                case Status.CotacaoPronta:
                case Status.CalculadoAprovado:
                    TextCommand = "VISUALIZAR RESULTADO";
                    break;
                case Status.Erro:
                    TextCommand = "ERRO";
                    break;
                case Status.Cancelado:
                case Status.EmTransmissao:
                case Status.AguardandoConfirmacao:
                case Status.EmAnaliseProposta:
                case Status.PropostaAssinada:
                case Status.PagamentoAprovado:
                    TextCommand = "ACOMPANHAR SOLICITAÇÃO";
                    return;
                case Status.Contratando:
                    TextCommand = "VISUALIZAR RESULTADO";
                    break;
                case Status.Teste:
                    TextCommand = "TESTE";
                    return;
                default:
                    TextCommand = "RECALCULAR";
                    break;
            }

            // Only reached for CotacaoPronta, CalculadoAprovado, Erro, Contratando and statuses
            // that hit the default branch.
            if (Perfil.CotacaoExpirada)
            {
                TextCommand = "RECALCULAR";
            }

        }

        /// <summary>
        /// An expired quote goes straight to Recalcular unless its status is one of the six
        /// follow-up statuses, the same exemption set PreencheStatus uses. For example,
        /// CotacaoPronta with CotacaoExpirada true recalculates instead of opening results.
        /// </summary>
        private async Task ExecuteCommandCotacao()
        {
            if (Perfil.CotacaoExpirada && Perfil.Status != Status.EmTransmissao
                && Perfil.Status != Status.PagamentoAprovado
                && Perfil.Status != Status.Cancelado
                && Perfil.Status != Status.EmAnaliseProposta
                && Perfil.Status != Status.PropostaAssinada
                && Perfil.Status != Status.AguardandoConfirmacao)
            {
                await Recalcular();
                return;
            }

            switch (Perfil.Status)
            {
                case Status.EmPreenchimento:
                    await Editar();
                    break;
                case Status.Aguardando:
                case Status.Calculando:
                case Status.InProgress:
                case Status.AguardandoConsultor:
                case Status.ConsultorHumano:
                    // The analytics event is logged before the external link opens, so it is
                    // recorded even if the launch fails.
                    DependencyService.Get<IAnalyticsService>()
                        .TrackInfo("Clicou para falar com Consultor na tela de cotações");

                    // The greeting, including a line break, is appended to the link as its texto
                    // query value.
                    string msg = "Olá, " + Environment.NewLine + "Gostaria de conversar com um corretor on-line.";
                    await Launcher.OpenAsync(new Uri("https://api.example" +
                        "/api/GetWhatsApp?code=YOUR_FUNCTION_KEY" +
                        "&texto=" + msg));
                    break;
                case Status.CotacaoPronta:
                case Status.CalculadoAprovado:
                    await VisualizarResultados();
                    break;
                // Nothing opens for an error; the tap only resets the text and logs analytics.
                case Status.Erro:
                    TextCommand = "ERRO";
                    DependencyService.Get<IAnalyticsService>()
                        .TrackInfo("Clicou na cotação com erro.");
                    break;
                case Status.Cancelado:
                case Status.EmTransmissao:
                case Status.AguardandoConfirmacao:
                case Status.EmAnaliseProposta:
                case Status.PropostaAssinada:
                case Status.PagamentoAprovado:
                    // The follow-up page is pushed first; the text is set only after PushAsync
                    // completes.
                    await AcompanharSolicitacao();
                    TextCommand = "ACOMPANHAR SOLICITAÇÃO";
                    break;
                case Status.Contratando:
                    await VisualizarResultados();
                    break;
                case Status.Teste:
                    TextCommand = "TESTE";
                    break;
                // Covers any status not named above.
                default:
                    await VisualizarResultados();
                    break;
            }
        }

        /// <summary>
        /// The follow-up page gets only the id and key, not the Perfil object.
        /// </summary>
        private async Task AcompanharSolicitacao()
        {
            await Navigation.PushAsync(new AcompanhamentoSeguroPage(Perfil.Id, Perfil.Chave));
        }

        /// <summary>
        /// Reloads the Perfil from the local store by id, so the form opens with the stored copy,
        /// not this card's in-memory instance. The form is configured to continue an existing
        /// fill-in.
        /// </summary>
        private async Task Editar()
        {
            try
            {
                IsLoading = true;
                DependencyService.Get<IAnalyticsService>()
                    .TrackInfo("Clicou em Continuar Preenchimento",
                            new Dictionary<string, string> {
                                { "Tela", "CotacaoDataTemplate" },
                                { "Evento", "TapEditar_Tapped" } });

                // The tag is sent on the thread pool and not awaited, so navigation never waits
                // for it.
                Task.Run(() =>
                {
                    return DependencyService.Get<IAnalyticsService>()
                    .SendTag($"Clicou em Continuar Preenchimento", Perfil.Id, Perfil.Chave);
                });

                // Its TipoVeiculo is passed alongside, so the form opens for this stored profile's
                // vehicle type.
                var perfil = DependencyService.Get<IPerfilDB>().GetById(Perfil.Id);

                await Navigation.PushAsync(new FormularioAutoPage(new
                    ConfiguracaoInicialPerfil
                { ContinuarPreenchimento = true, Perfil = perfil, TipoVeiculo = perfil.TipoVeiculo }));
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Asks for confirmation first; answering no only clears IsLoading. On yes, opens the form
        /// with the stored copy and Clonar set, to start a new quote from it.
        /// </summary>
        private async Task Clonar()
        {
            try
            {
                IsLoading = true;

                DependencyService.Get<IAnalyticsService>()
                    .TrackInfo("Clicou em Clonar Perfil",
                            new Dictionary<string, string> {
                                { "Tela", "CotacaoDataTemplate" },
                                { "Evento", "TapClonar_Tapped" } });

                // DisplayAlert returns true only for the first button ("SIM").
                bool result = await Application.Current.MainPage.DisplayAlert("Nova Cotação",
                    "Deseja criar uma nova cotação com base no perfil selecionado?", "SIM", "NÂO");

                if (result)
                {
                    var perfil = DependencyService.Get<IPerfilDB>().GetById(Perfil.Id);
                    await Navigation.PushAsync(new FormularioAutoPage(new ConfiguracaoInicialPerfil { Clonar = true, Perfil = perfil, TipoVeiculo = perfil.TipoVeiculo }));
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// After confirmation, takes the stored copy, marks it with Recalcular = true and sends it
        /// to the service. The local status is reset only when the service reports success. The
        /// calculation page is pushed either way, receiving that stored copy.
        /// </summary>
        private async Task Recalcular()
        {
            try
            {
                IsLoading = true;

                DependencyService.Get<IAnalyticsService>()
                    .TrackInfo("Clicou em Recalcular Perfil",
                            new Dictionary<string, string> {
                                { "Tela", "CotacaoDataTemplate" },
                                { "Evento", "TapRecalcular_Tapped" } });

                bool result = await Application.Current.MainPage.DisplayAlert("Nova Cotação",
                    "Deseja recalcular sua cotação?", "SIM", "NÂO");

                if (result)
                {
                    Perfil perfil = DependencyService.Get<IPerfilDB>().GetById(Perfil.Id);

                    perfil.Recalcular = true;

                    bool recalculou = await DependencyService.Get<IPerfilServices>().Recalcular(perfil);

                    if (recalculou)
                    {
                        // Updates this card's Perfil and the local store, not the perfil variable
                        // passed to the page below.
                        AlterarStatusRecalculo();
                    }

                    await Navigation.PushAsync(new CalcularCotacaoPage(perfil));
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Logs one synchronous event and starts two analytics calls that are not awaited. It then
        /// opens the results page, identified by the Perfil's key as a string and its id.
        /// </summary>
        private async Task VisualizarResultados()
        {
            try
            {
                IsLoading = true;

                DependencyService.Get<IAnalyticsService>()
                    .TrackInfo("Clicou em ver Resultados",
                            new Dictionary<string, string>
                            {
                                { "Tela", "CotacaoDataTemplate" },
                                { "Evento", "TapGestureRecognizer_Tapped" }
                            });

                Task.Run(() =>
                {
                    return DependencyService.Get<IAnalyticsService>()
                    .SendTag($"Clicou em ver Resultados", Perfil.Id, Perfil.Chave);
                });

                Task.Run(() =>
                {
                    return DependencyService.Get<IAnalyticsService>()
                    .TrackMetricaConversao(new MetricaConversao("Clicou em ver Resultados", Perfil.Chave, DateTime.Now));
                });

                await Navigation.PushAsync(new ResultadoCotacao(new ResultadoCotacaoViewModel() { Chave = Perfil.Chave.ToString(), PerfilId = Perfil.Id }));
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Fetches the proposal URL, downloads that PDF and saves it under a random GUID file name
        /// with a .pdf extension. It then opens the signing page modally with both the saved path
        /// and the original URL.
        /// </summary>
        private async Task AnalisarProposta()
        {
            try
            {
                IsLoading = true;

                DependencyService.Get<IAnalyticsService>()
                .TrackInfo("Clicou em Analisar Proposta",
                        new Dictionary<string, string>
                        {
                            { "Tela", "CotacaoDataTemplate" },
                            { "Evento", "TapAnalisarProposta_Tapped" }
                        });

                // GetProposta returns an empty string when no purchase data is found or its call
                // fails.
                var url = await GetProposta(Perfil.Id, Perfil.Chave.ToString());

                string filePathDownload = url;

                IFileHelper fileHelper = DependencyService.Get<IFileHelper>();

                string filePath = string.Empty;
                string fileName = Guid.NewGuid().ToString();

                using (var httpClient = new HttpClient())
                {
                    // Both the download and the save block until finished via Result. A failure
                    // surfaces here as an exception and is handled by the catch below.
                    Stream pdfStream = Task.Run(() => { return httpClient.GetStreamAsync(filePathDownload); }).Result;
                    filePath = Task.Run(() => { return fileHelper.SaveFileToDisk(pdfStream, fileName + ".pdf"); }).Result;
                }

                // A blank path from the file helper means nothing was saved, so the user is
                // alerted and no page opens. The finally block still clears IsLoading.
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    await Application.Current.MainPage.DisplayAlert("Error baixar PDF", "não foi possivel encontrar o arquivo", "OK");
                    return;
                }

                await Navigation.PushModalAsync(new AssinarPropostaPage(Perfil.Chave.ToString(), Perfil.Id, filePath, url));
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Same return-versus-break pattern as CheckTextCommand: the six follow-up statuses and
        /// Teste return, and the rest may be overridden by expiry. For example, CotacaoPronta with
        /// CotacaoExpirada true ends as "cotacao_expirada", while EmAnaliseProposta with
        /// CotacaoExpirada true keeps "assinar_proposta".
        /// </summary>
        private void CheckImageStatus()
        {
            switch (Perfil.Status)
            {
                case Status.EmPreenchimento:
                case Status.Aguardando:
                case Status.Calculando:
                case Status.InProgress:
                case Status.AguardandoConsultor:
                case Status.ConsultorHumano:
                case Status.CotacaoPronta:
                case Status.CalculadoAprovado:
                    ImageStatus = "cotacao_pronta";
                    break;
                case Status.Erro:
                    ImageStatus = "cotacao_expirada";
                    break;
                case Status.Cancelado:
                case Status.EmTransmissao:
                case Status.AguardandoConfirmacao:
                case Status.EmAnaliseProposta:
                case Status.PropostaAssinada:
                case Status.PagamentoAprovado:
                    ImageStatus = "assinar_proposta";
                    return;
                case Status.Contratando:
                    ImageStatus = "cotacao_expirada";
                    break;
                case Status.Teste:
                    ImageStatus = "cotacao_pronta";
                    return;
                default:
                    ImageStatus = "cotacao_expirada";
                    break;
            }

            if (Perfil.CotacaoExpirada)
            {
                ImageStatus = "cotacao_expirada";
            }
        }

        /// <summary>
        /// Pulls the remote status for a saved Perfil, copies Status and CotacaoExpirada into it,
        /// and persists both locally. It does not update any bound property except IsLoading, so
        /// RefreshCard must follow for the card to change. Failures are logged and the Perfil keeps
        /// its previous values.
        /// </summary>
        internal async Task GetStatusPerfil()
        {
            try
            {
                IsLoading = true;

                // An id of 0 skips the remote call; the else branch deletes the local record with
                // that id.
                if (Perfil.Id != 0)
                {
                    PerfilStatusDTO status = await DependencyService.Get<IPerfilServices>().GetStatusPerfil(Perfil.Id, Perfil.Chave);
                    Perfil.Status = status.Status;
                    Perfil.CotacaoExpirada = status.CotacaoExpirada;

                    // The lock is static, so cards refreshing at the same time perform their pair
                    // of local writes one card at a time.
                    lock (obj)
                    {
                        DependencyService.Get<IPerfilDB>().UpdateStatus(Perfil.Id, Perfil.Status);
                        DependencyService.Get<IPerfilDB>().UpdateCotacaoExpirada(Perfil.Id, Perfil.CotacaoExpirada);
                    }
                }
                else
                {
                    DependencyService.Get<IPerfilDB>().DeleteById(Perfil.Id);
                }

            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Buscando Status do Perfil");
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Shared by every CardStatusViewModel instance, because it is static.
        /// </summary>
        private static readonly object obj = new object();

        /// <summary>
        /// Puts the card back into waiting state after a successful recalculation, both in memory
        /// and in the local store. PreencheStatus then shows the Aguardando look, with a warning
        /// colour, "Aguardando Corretor" and delete visible. ImageStatus and TextCommand keep their
        /// old values until RefreshCard runs.
        /// </summary>
        internal void AlterarStatusRecalculo()
        {
            try
            {
                Perfil.Status = Status.Aguardando;
                Perfil.CotacaoExpirada = false;

                DependencyService.Get<IPerfilDB>().UpdateStatus(Perfil.Id, Perfil.Status);
                DependencyService.Get<IPerfilDB>().UpdateCotacaoExpirada(Perfil.Id, Perfil.CotacaoExpirada);
                PreencheStatus();
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Buscando Status do Perfil");
            }
        }

        /// <summary>
        /// The animation and the static vehicle image are shown one at a time, never together.
        /// </summary>
        private void ShowAnimacaoVeiculo()
        {
            MostraAnimacaoVeiculo = true;
            MostraImagemVeiculo = false;
        }

        private void HideAnimacaoVeiculo()
        {
            MostraAnimacaoVeiculo = false;
            MostraImagemVeiculo = true;
        }

        /// <summary>
        /// The text colour and five button flags are reset first, so a flag set for a previous
        /// status does not carry over. MostraAnimacaoProgress is not among them and changes only in
        /// the EmTransmissao, Cancelado and PagamentoAprovado cases.
        /// </summary>
        private void PreencheStatus()
        {
            StatusTextcolor = Color.FromHex("#e83e8c");
            MostraRecalcular = false;
            MostraExcluir = false;
            MostraBotaoEditar = false;
            MostraBotaoVisualizar = false;
            MostraAnalisarProposta = false;

            // An expired quote overrides every status except the six follow-up ones. For example,
            // CotacaoPronta with CotacaoExpirada true shows "Expirado" in the error colour with
            // white text, plus recalculate and delete. PagamentoAprovado with CotacaoExpirada true
            // still shows "Apólice Emitida".
            if (Perfil.CotacaoExpirada && Perfil.Status != Status.EmTransmissao
                && Perfil.Status != Status.PagamentoAprovado
                && Perfil.Status != Status.Cancelado
                && Perfil.Status != Status.EmAnaliseProposta
                && Perfil.Status != Status.PropostaAssinada
                && Perfil.Status != Status.AguardandoConfirmacao)
            {
                StatusColor = AppSettings.ErrorColor;
                StatusText = "   Expirado   ";
                HideAnimacaoVeiculo();
                MostraRecalcular = true;
                MostraExcluir = true;
                StatusTextcolor = Color.White;
                return;
            }

            // Calculando, AguardandoConsultor, ConsultorHumano, AguardandoConfirmacao, Contratando
            // and Teste have no case here, so they take the default branch.
            switch (Perfil.Status)
            {
                case Status.EmPreenchimento:
                    StatusColor = AppSettings.WarningColor;
                    StatusText = "   Em preenchimento   ";
                    HideAnimacaoVeiculo();
                    MostraExcluir = true;
                    MostraBotaoEditar = true;
                    break;
                case Status.Aguardando:
                    StatusColor = AppSettings.WarningColor;
                    StatusText = "   Aguardando Corretor   ";
                    MostraExcluir = true;
                    HideAnimacaoVeiculo();
                    break;
                case Status.InProgress:
                    StatusColor = AppSettings.GreenPrimaryColor;
                    StatusText = "  Cotando nas Seguradoras   ";
                    MostraBotaoVisualizar = false;
                    ShowAnimacaoVeiculo();
                    break;
                case Status.CotacaoPronta:
                    StatusColor = AppSettings.GreenPrimaryColor;
                    StatusText = "   Cotação Pronta   ";
                    MostraBotaoVisualizar = true;
                    HideAnimacaoVeiculo();
                    break;
                case Status.CalculadoAprovado:
                    StatusColor = AppSettings.GreenPrimaryColor;
                    StatusText = "   Cotação Pronta   ";
                    MostraBotaoVisualizar = true;
                    HideAnimacaoVeiculo();
                    break;
                case Status.EmTransmissao:
                    StatusColor = AppSettings.GreenPrimaryColor;
                    StatusText = "   Em Transmissão   ";
                    MostraAnimacaoProgress = true;
                    HideAnimacaoVeiculo();
                    break;
                case Status.Cancelado:
                    StatusColor = AppSettings.GreenPrimaryColor;
                    StatusText = "   Seguro Adquirido   ";
                    MostraAnimacaoProgress = false;
                    HideAnimacaoVeiculo();
                    break;
                case Status.PagamentoAprovado:
                    StatusColor = AppSettings.GreenPrimaryColor;
                    StatusText = "   Apólice Emitida  ";
                    MostraAnimacaoProgress = false;
                    MostraBotaoVisualizar = false;
                    HideAnimacaoVeiculo();
                    break;
                case Status.Erro:
                    StatusColor = AppSettings.ErrorColor;
                    StatusText = "   Erro   ";
                    HideAnimacaoVeiculo();
                    MostraExcluir = true;
                    break;
                case Status.EmAnaliseProposta:
                case Status.PropostaAssinada:
                    StatusColor = AppSettings.WarningColor;
                    StatusText = "   Proposta de Seguro   ";
                    HideAnimacaoVeiculo();
                    MostraExcluir = false;
                    MostraBotaoEditar = false;
                    MostraAnalisarProposta = true;
                    break;
                default:
                    // The default branch decides by the calculation's validity date against
                    // Clock.UtcNow(). A date already past shows "Expirado" with delete; otherwise
                    // the card shows "Calculando" with the vehicle animation.
                    if (Perfil.DataValidadeCalculo < Clock.UtcNow())
                    {
                        StatusColor = AppSettings.ErrorColor;
                        StatusText = "   Expirado   ";
                        HideAnimacaoVeiculo();
                        MostraExcluir = true;
                    }
                    else
                    {
                        StatusColor = AppSettings.WarningColor;
                        StatusText = "   Calculando   ";
                        ShowAnimacaoVeiculo();
                    }
                    break;
            }
        }

        /// <summary>
        /// Deletion is local only and happens after a yes answer; the event then lets the owner
        /// drop the card. IsLoading is not used here.
        /// </summary>
        private async Task ExcluirCotacao()
        {
            bool result = await Application.Current.MainPage.DisplayAlert("Excluir Cotação", "Deseja excluir sua cotação?", "SIM", "NÂO");
            if (result)
            {
                DependencyService.Get<IPerfilDB>().DeleteById(Perfil.Id);
                OnRefreshTapped?.Invoke(Perfil.Id);
            }
        }

        /// <summary>
        /// Uses IsBusy rather than IsLoading. Returns the purchase data's UrlProposta, or an empty
        /// string when that data is null or the call throws; the exception is logged and not
        /// rethrown.
        /// </summary>
        public async Task<string> GetProposta(long perfilId, string chave)
        {
            string url = "";

            try
            {
                IsBusy = true;
                DadosCompra dadosCompra = await DependencyService.Get<ICheckoutServices>().GetDadosCompra(perfilId, chave);

                if (dadosCompra != null)
                {
                    url = dadosCompra.UrlProposta;
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetProposta");
            }
            finally
            {
                IsBusy = false;
            }

            return url;
        }
    }
}
