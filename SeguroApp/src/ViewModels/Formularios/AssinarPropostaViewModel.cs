/*
 * Drives a proposal-signing screen whose page navigation happens outside this view model. The Next
 * and Previous commands only raise OnNextStep or OnPreviousStep. The Sign and Refuse commands
 * first set Concordou to true or false and then raise OnNextStep. AssinarProposta and
 * RecusarProposta stamp the decision time, build a payload from the proposal key, blob URL, chosen
 * refusal reason and device details, and send it through the checkout service.
 * GetOpcoesMotivoRecusa fills the refusal-reason list that MotivoRecusa is picked from, and all
 * three methods share the IsBusy flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Model;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Base;
using SeguroApp.Services.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SeguroApp.ViewModels.Formularios
{
    public class AssinarPropostaViewModel : BaseViewModel
    {
        public int ActualStep;

        public int MaxStep;

        float progressvalue;
        /// <summary>
        /// Proposal key kept as text; it must parse as a Guid, because AssinaturaPropostaTranslate
        /// and the analytics tags call Guid.Parse on it and a malformed value throws there.
        /// </summary>
        private string chave;
        private long perfilId;
        private ChaveValorViewModel motivoRecusa;
        /// <summary>
        /// Sent unchanged as UrlProposta in the signing payload.
        /// </summary>
        private string urlBlob;

        /// <summary>
        /// Only one of these two holds a value at send time: AssinarProposta sets dataAceite and
        /// clears dataRecusa, and RecusarProposta does the reverse, so the payload shows which
        /// decision it carries.
        /// </summary>
        DateTime? dataAceite;
        DateTime? dataRecusa;

        /// <summary>
        /// Command takes an Action, so each async lambda runs as async void and Execute returns
        /// before the awaited step finishes.
        /// </summary>
        public AssinarPropostaViewModel(string chave, long perfilId, string urlBlob)
        {
            this.chave = chave;
            this.perfilId = perfilId;
            NextCommand = new Command(async () => { await NextStep(); });
            AssinarCommand = new Command(async () => { await Assinar(); });
            RecusarCommand = new Command(async () => { await Recusar(); });
            PreviousCommand = new Command(async () => { await PreviousStep(); });
            // Created empty here and filled later by GetOpcoesMotivoRecusa, which clears and
            // refills this same instance rather than replacing it.
            OpcoesMotivosRecusa = new ObservableCollection<ChaveValorViewModel>();
            this.urlBlob = urlBlob;
        }

        /// <summary>
        /// Navigation is left to the subscribers of these events; NextStep and PreviousStep await
        /// the Task that the subscriber returns.
        /// </summary>
        public event OnNextStep OnNextStep;
        public event OnPreviousStep OnPreviousStep;
        public event GoBackToMain GoBackToMain;
        private string totalStepsToComplete = string.Empty;

        public string TotalStepsToComplete
        {
            get => totalStepsToComplete;
            set => SetProperty(ref totalStepsToComplete, value);
        }

        private bool showNextButton = true;
        private string previousSource = string.Empty;
        private string nextText = string.Empty;
        private string url = string.Empty;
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


        public bool ShowNextButton
        {
            get => showNextButton;
            set => SetProperty(ref showNextButton, value);
        }
        public float ProgressValue
        {
            get { return progressvalue; }
            set
            {
                if (progressvalue != value)
                {
                    progressvalue = value;
                    OnPropertyChanged("ProgressValue");
                }
            }
        }

        public ICommand NextCommand { get; set; }
        public ICommand PreviousCommand { get; set; }
        public string Url
        {
            get => url;
            set
            {
                SetProperty(ref url, value);
            }
        }

        /// <summary>
        /// Chosen refusal reason; its Value, the display text and not the Key, becomes Motivo in
        /// the payload, and Motivo is null when nothing is chosen.
        /// </summary>
        public ChaveValorViewModel MotivoRecusa
        {
            get
            {
                return motivoRecusa;
            }
            set
            {
                SetProperty(ref motivoRecusa, value);
            }
        }

        /// <summary>
        /// Plain auto-property that raises no change notification; Assinar and Recusar set it just
        /// before raising OnNextStep, so a subscriber can read the decision.
        /// </summary>
        public bool Concordou { get; set; }

        public ICommand VoltarCommand { get; set; }
        public ICommand AssinarCommand { get; set; }
        public ICommand RecusarCommand { get; set; }

        private async Task Recusar()
        {
            Concordou = false;
            await NextStep();
        }
        private async Task Assinar()
        {
            Concordou = true;
            await NextStep();
        }

        internal async Task PreviousStep()
        {
            await OnPreviousStep?.Invoke();
        }

        internal async Task NextStep()
        {
            await OnNextStep?.Invoke();
        }

        public ObservableCollection<ChaveValorViewModel> OpcoesMotivosRecusa { get; set; }

        /// <summary>
        /// Rebuilds the reason list from a fixed set of four key/text pairs. It returns at once
        /// while IsBusy is true, so a call made during a submission leaves the list as it was.
        /// </summary>
        internal async Task GetOpcoesMotivoRecusa()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // limpando os items da collection
                OpcoesMotivosRecusa.Clear();

                List<ChaveValor> opcoes = new List<ChaveValor>();

                opcoes.Add(new ChaveValor() { Key = "dados-incorretos", Value = "Dados Incorretos" });
                opcoes.Add(new ChaveValor() { Key = "valor-diferente", Value = $"Valor diferente do apresentado" });
                opcoes.Add(new ChaveValor() { Key = "desistiu", Value = $"Desistiu do seguro" });
                opcoes.Add(new ChaveValor() { Key = "outros", Value = $"Outros" });

                foreach (var item in opcoes)
                {
                    OpcoesMotivosRecusa.Add(new ChaveValorViewModel(item));
                }

                // Nothing else is awaited, so the method runs synchronously to its end.
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                // Errors are only logged and not rethrown, so the list may be left partly filled.
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesMotivoRecusa");
            }
            finally
            {
                IsBusy = false;
            }
        }

        internal async Task AssinarProposta()
        {
            // Device local time from DateTime.Now, set before the try block, so it stays set even
            // if the send fails.
            dataAceite = DateTime.Now;
            dataRecusa = null;
            // Placeholder so the catch block has something to serialize when
            // AssinaturaPropostaTranslate itself throws, for example on a chave that is not a
            // Guid.
            var dadosCompralog = new AssinaturaProposta();
            try
            {
                IsBusy = true;

                var asssinaturaProposta = AssinaturaPropostaTranslate();

                dadosCompralog = asssinaturaProposta;

                await DependencyService.Get<ICheckoutServices>().AssinarProposta(asssinaturaProposta);

                DependencyService.Get<IAnalyticsService>().TrackInfo("Assinou Proposta");
                // The tag is sent on a thread-pool task that is not awaited, so this method does
                // not wait for it and a failure there never reaches the catch below.
                Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Assinou Proposta", perfilId, Guid.Parse(chave)));

                // The local profile moves to EmTransmissao only after the service call returned
                // without throwing.
                DependencyService.Get<IPerfilDB>().UpdateStatus(perfilId, PerfilApi.Domain.Entities.Status.EmTransmissao);
                DependencyService.Get<IAnalyticsService>().TrackInfo("Status Alterado para Em Transmissão");
            }
            catch (Exception ex)
            {
                // Logs the exception and then the serialized payload, and rethrows so the caller
                // still sees the failure.
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro enviando assinatura Proposta ");
                DependencyService.Get<IErrorService>().TrackError(JsonConvert.SerializeObject(dadosCompralog));
                throw;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Follows the same steps as AssinarProposta for a refusal, but it does not change the
        /// local profile status.
        /// </summary>
        internal async Task RecusarProposta()
        {
            dataAceite = null;
            dataRecusa = DateTime.Now;
            var dadosCompralog = new AssinaturaProposta();
            try
            {
                IsBusy = true;

                var asssinaturaProposta = AssinaturaPropostaTranslate();

                dadosCompralog = asssinaturaProposta;

                await DependencyService.Get<ICheckoutServices>().RecusarProposta(asssinaturaProposta);

                DependencyService.Get<IAnalyticsService>().TrackInfo("Recusou Proposta");
                Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Recusou Proposta", perfilId, Guid.Parse(chave)));

            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro enviando a recuda da  Proposta ");
                DependencyService.Get<IErrorService>().TrackError(JsonConvert.SerializeObject(dadosCompralog));
                throw;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Reads all state at call time, so dataAceite, dataRecusa and MotivoRecusa must already be
        /// set. Guid.Parse throws FormatException when chave is malformed.
        /// </summary>
        AssinaturaProposta AssinaturaPropostaTranslate() {
            return new AssinaturaProposta {
                Chave = Guid.Parse(chave),
                DataAceite = dataAceite,
                DataRecusa = dataRecusa,
                Fabricante = DeviceInfo.Manufacturer,
                Idioma = DeviceInfo.Idiom.ToString(),
                Modelo = DeviceInfo.Model,
                Motivo = MotivoRecusa?.Value,
                NomeDispositivo = DeviceInfo.Name,
                Plataforma = Device.RuntimePlatform,
                TipoDispositivo = DeviceInfo.DeviceType.ToString(),
                UrlProposta = urlBlob,
                VersaoSO = DeviceInfo.Version.ToString(),
                IP = GetLocalAddress() };
        }

        /// <summary>
        /// Returns an IP address as text, or the fixed message "Could not locate IP Address" when
        /// nothing matches or any exception occurs, so the IP field always gets a string.
        /// </summary>
        private string GetLocalAddress()
        {
            try
            {
                if (Device.RuntimePlatform == "Android")
                {
                    // On Android the first address resolved for the device host name is used, with
                    // no address-family filter, so it may be an IPv6 address.
                    var address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault();
                    if (address != null)
                    {
                        return address.ToString();
                    }
                    else
                    {
                        return "Could not locate IP Address";
                    }
                }
                else
                {
                    // On other platforms the first IPv4 unicast address on the first Wi-Fi or
                    // Ethernet interface that has one wins, in enumeration order; other interface
                    // types are skipped.
                    foreach (NetworkInterface adap in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (adap.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || adap.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                        {
                            foreach (UnicastIPAddressInformation info in adap.GetIPProperties().UnicastAddresses)
                            {
                                if (info.Address.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    return info.Address.ToString();
                                }
                            }
                        }
                    }
                    return "Could not locate IP Address";
                }

            }
            catch (Exception)
            {
                return "Could not locate IP Address";
            }
        }
    }
}
