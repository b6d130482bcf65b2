/*
 * Tracks one insurance proposal, identified by a profile id and key, through transmission,
 * signature and policy issue. AtualizaStatusPerfil fetches the profile and turns its Status into
 * two texts and three flags the view binds to. VisualizarProposta and AssinarProposta both get the
 * proposal URL from the checkout service and cache it in urlProposta. Signing sends the device
 * details and a local IP, marks the local profile as signed, shows a summary and then refreshes
 * the status. VisualizarApolice opens the policy URL the same way.
 */
using PerfilApi.Domain.Entities;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Services.Interfaces;
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
    public class AcompanhamentoSeguroViewModel : BaseViewModel
    {
        #region Atributos
        /// <summary>
        /// The profile id and key go into the service and analytics calls; the checkout lookups
        /// take the key as a string.
        /// </summary>
        readonly long perfilId;
        readonly Guid chave;

        string nomeSegurado;
        string statusTransmissao;
        string statusAssinatura;
        bool transmissaoOK;
        bool assinaturaOK;
        bool apoliceOK;

        /// <summary>
        /// Filled by VisualizarProposta or AssinarProposta; AssinarProposta fetches it again only
        /// while it is null or empty.
        /// </summary>
        string urlProposta;
        string urlApolice;

        #endregion Atributos

        #region propriedades
        public string NomeSegurado { get => nomeSegurado; set => SetProperty(ref nomeSegurado, value); }
        public string StatusTransmissao { get => statusTransmissao; set => SetProperty(ref statusTransmissao, value); }
        public string StatusAssinatura { get => statusAssinatura; set => SetProperty(ref statusAssinatura, value); }
        public bool TransmissaoOK { get => transmissaoOK; set => SetProperty(ref transmissaoOK, value); }
        public bool AssinaturaOK { get => assinaturaOK; set => SetProperty(ref assinaturaOK, value); }
        public bool ApoliceOK { get => apoliceOK; set => SetProperty(ref apoliceOK, value); }
        #endregion Propriedades
        public AcompanhamentoSeguroViewModel(long perfilId,
                                             Guid chave)
        {
            this.perfilId = perfilId;
            this.chave = chave;
        }

        /// <summary>
        /// A null profile leaves every property unchanged, and so do CADASTRANDO and any status not
        /// listed. For example, PROPOSTA_ASSINADA gives TransmissaoOK true, AssinaturaOK true and
        /// ApoliceOK false.
        /// </summary>
        internal async Task AtualizaStatusPerfil()
        {
            Perfil perfil = await DependencyService.Get<IPerfilServices>().GetPerfilByIdChave(perfilId, chave);
            if (perfil != null)
            {
                // Segurado may be null, which sets NomeSegurado to null.
                NomeSegurado = perfil.Segurado?.Nome;
                switch (perfil.Status)
                {
                    case Status.CADASTRANDO:
                        break;
                    case Status.CALCULANDO_TARIFACAO:
                    // Calculating the rate and starting the send share the "sending" state, with
                    // all three flags false.
                    case Status.INICIANDO_ENVIO_PROPOSTA:
                        StatusTransmissao = "Enviando proposta para a seguradora";
                        StatusAssinatura = "Clique e Assine a proposta";
                        TransmissaoOK = false;
                        AssinaturaOK = false;
                        ApoliceOK = false;
                        break;

                    // An issued-at-insurer status shows the same state as a sent proposal: only
                    // the transmission flag is true.
                    case Status.EMITIDO_NA_SEGURADORA:
                    case Status.PROPOSTA_ENVIADA:
                        StatusTransmissao = "Proposta enviada para a seguradora";
                        StatusAssinatura = "Clique e Assine a proposta";
                        TransmissaoOK = true;
                        AssinaturaOK = false;
                        ApoliceOK = false;
                        break;

                    case Status.PROPOSTA_ASSINADA:
                        StatusTransmissao = "Proposta enviada para a seguradora";
                        TransmissaoOK = true;
                        AssinaturaOK = true;
                        StatusAssinatura = "Proposta assinada.";
                        ApoliceOK = false;
                        break;

                    case Status.APOLICE_EMITIDA:
                        StatusTransmissao = "Proposta enviada para a seguradora";
                        TransmissaoOK = true;
                        AssinaturaOK = true;
                        StatusAssinatura = "Proposta assinada.";
                        ApoliceOK = true;
                        break;
                }

            }
        }

        /// <summary>
        /// If the purchase data is null, nothing happens and no message appears. A failed fetch, a
        /// bad URL or a failed launch is tracked and shown as an error alert.
        /// </summary>
        internal async Task VisualizarProposta()
        {
            try
            {
                DadosCompra dadosCompra = await DependencyService.Get<ICheckoutServices>().GetDadosCompra(perfilId, chave.ToString());
                if (dadosCompra != null)
                {
                    this.urlProposta = dadosCompra.UrlProposta;
                    // new Uri throws on a null or malformed URL, and that lands in the catch
                    // below.
                    await Launcher.OpenAsync(new Uri(urlProposta));
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
                await Application.Current.MainPage.DisplayAlert("ERRO", "Não foi possível visualizar a proposta, por favor solicite auxílio para um de nossos consultores através no menu serviços", "OK");
            }
        }
        /// <summary>
        /// Works in two phases. First it makes sure the proposal URL is known; a fetch error is
        /// only tracked, and the method goes on. If the URL is still empty after that, it returns
        /// without telling the user.
        /// </summary>
        internal async Task AssinarProposta()
        {
            try
            {
                if (string.IsNullOrEmpty(urlProposta))
                {
                    var dadosCompra = await DependencyService.Get<ICheckoutServices>().GetDadosCompra(perfilId, chave.ToString());
                    if (dadosCompra != null)
                    {
                        this.urlProposta = dadosCompra.UrlProposta;
                    }
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
            // Starts as an empty instance so the catch always has an object to serialize. It is
            // replaced only once the full payload has been built.
            AssinaturaProposta dadosCompralog = new AssinaturaProposta();
            if (!string.IsNullOrEmpty(urlProposta))
            {
                try
                {
                    // Through the base setter this also sets IsEnabled to false; the finally block
                    // restores both.
                    IsBusy = true;
                    // DataAceite is taken in UTC, while the alert shown afterwards prints the
                    // local time.
                    AssinaturaProposta dadosCompra = new AssinaturaProposta()
                    {
                        Chave = chave,
                        DataAceite = DateTime.UtcNow,
                        Fabricante = DeviceInfo.Manufacturer,
                        Idioma = DeviceInfo.Idiom.ToString(),
                        Modelo = DeviceInfo.Model,
                        NomeDispositivo = DeviceInfo.Name,
                        Plataforma = Device.RuntimePlatform,
                        TipoDispositivo = DeviceInfo.DeviceType.ToString(),
                        UrlProposta = this.urlProposta,
                        VersaoSO = DeviceInfo.Version.ToString(),
                        IP = GetLocalAddress()
                    };
                    dadosCompralog = dadosCompra;
                    await DependencyService.Get<ICheckoutServices>().AssinarProposta(dadosCompra);

                    DependencyService.Get<IAnalyticsService>().TrackInfo("Assinou Proposta");
                    // Fire-and-forget; the discarded task means any failure in SendTag goes
                    // unobserved here.
                    _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Assinou Proposta",
                                                                                                            perfilId,
                                                                                                            chave));
                    // The local status changes only after the server call returned without
                    // throwing.
                    DependencyService.Get<IPerfilDB>().UpdateStatus(perfilId, Status.PROPOSTA_ASSINADA);
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Status Alterado para Proposta Assinada");

                    // The alert comes first and the refresh second. The refresh reads the status
                    // from IPerfilServices, not from the local update made above.
                    await this.ExibirAlertaProposta();
                    await AtualizaStatusPerfil();
                }
                catch (Exception ex)
                {
                    // The error and the serialized payload are tracked as two entries; the user
                    // sees no alert on this path.
                    DependencyService.Get<IErrorService>().TrackError(ex, "Erro enviando assinatura Proposta ");
                    DependencyService.Get<IErrorService>().TrackError(Newtonsoft.Json.JsonConvert.SerializeObject(dadosCompralog));
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Always returns a string: the fixed text "Could not locate IP Address" is returned when
        /// no address is found or when anything throws.
        /// </summary>
        private string GetLocalAddress()
        {
            try
            {
                if (Device.RuntimePlatform == "Android")
                {
                    // On Android it takes the first address resolved for the host name, which may
                    // be of either address family.
                    IPAddress ipAddress = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault();
                    if (ipAddress != null)
                    {
                        var ip = ipAddress.ToString();
                        return ip;
                    }
                    else
                    {
                        return "Could not locate IP Address";
                    }
                }
                else
                {
                    // On other platforms it walks the Wi-Fi and Ethernet interfaces in enumeration
                    // order and returns the first IPv4 unicast address it finds.
                    NetworkInterface[] fNetworkInterfaces =
                      NetworkInterface.GetAllNetworkInterfaces();
                    foreach (NetworkInterface fNetwork in fNetworkInterfaces)
                    {
                        if (fNetwork.NetworkInterfaceType == NetworkInterfaceType.Wireless80211
                          || fNetwork.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                        {
                            //More virtual connections can be in use
                            //than those identified by the NetworkInterfaceType values listed.
                            //To ensure that you monitor the correct connection,
                            //we recommend that you compare the Description property
                            //of the NetworkInterface returned by the GetAllNetworkInterfaces
                            //method with the list of adapters installed on the computer.
                            //For example, a Microsoft Virtual PC adapter is displayed as an Ethernet adapter in network connections.
                            //However, the Description property returns Virtual Machine Network Services Driver
                            //for the underlying network interface.
                            IPInterfaceProperties fProperties = fNetwork.GetIPProperties();
                            foreach (UnicastIPAddressInformation fAddress in
                              fProperties.UnicastAddresses)
                            {
                                //How to guarantee that the IP Addresses found are IPv4 and not IPv6.
                                if (fAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                {
                                    return fAddress.Address.ToString();
                                }
                            }
                        }
                    }
                    // No Wi-Fi or Ethernet interface has an IPv4 address.
                    return "Could not locate IP Address";
                }
            }
            catch (Exception)
            {
                return "Could not locate IP Address";
            }
        }

        /// <summary>
        /// Builds the summary from fresh values instead of the payload that was sent. The
        /// acceptance date is therefore the local time now, and GetLocalAddress is called a second
        /// time.
        /// </summary>
        private async Task ExibirAlertaProposta()
        {
            string detalhesSeguro = $"Chave: {chave}\n" +
                   $"Data de Aceite: {DateTime.Now.ToBrazilianDateString()}\n" +
                   $"Fabricante: {DeviceInfo.Manufacturer}\n" +
                   $"Idioma: {DeviceInfo.Idiom}\n" +
                   $"Modelo: {DeviceInfo.Model}\n" +
                   $"Nome do Dispositivo: {DeviceInfo.Name}\n" +
                   $"Plataforma: {Device.RuntimePlatform}\n" +
                   $"Tipo de Dispositivo: {DeviceInfo.DeviceType}\n" +
                   $"Versão do SO: {DeviceInfo.Version}\n" +
                   $"IP: {GetLocalAddress()}";
            await Application.Current.MainPage.DisplayAlert("Proposta assinada com sucesso", detalhesSeguro, "OK");
        }

        /// <summary>
        /// Has no try/catch, so errors from the fetch, the Uri constructor or the launcher reach
        /// the caller. A null result does nothing.
        /// </summary>
        internal async Task VisualizarApolice()
        {
            AgendamentoRenovacao dadosCompra = await DependencyService.Get<ICheckoutServices>().GetDadosApolice(perfilId, chave.ToString());
            if (dadosCompra != null)
            {
                this.urlApolice = dadosCompra.UrlApolice;
                await Launcher.OpenAsync(new Uri(urlApolice));
            }
        }
    }
}
