using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PerfilApi.Domain.Entities;
using Polly;
using SeguroApp.Infrastructure;
using SeguroApp.Services.Interfaces;
using Xamarin.Forms;

namespace SeguroApp.Services
{
    public class CheckoutServices : ICheckoutServices
    {
        public async Task<IEnumerable<BancoSeguradora>> GetBancosDebitoEmConta(string seguradoraKeyId)
        {
            // Waits 2, 4 and 8 seconds (2^attempt) between tries. That makes four attempts in all,
            // with about 14 s of waiting before the last exception reaches the caller.
            // GetStringAsync throws HttpRequestException on a non-success status, so those are
            // retried; a JSON error is not.
            var retryPolicy = Policy
                .Handle<HttpRequestException>()
                .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
                => {
                    DependencyService.Get<IErrorService>().TrackError(ex);
                    Console.WriteLine("Ocorreu um erro ao buscar os bancos: " + ex.Message + $", tentando novamente...");
                });
            return await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Obtendo bancos...");
                // A null key is sent as an empty segment.
                var retorno = await ServiceConnection.HttpClient.GetStringAsync(AppSettings.URL_GET_BANCOS_SEGURADORA + Uri.EscapeDataString(seguradoraKeyId ?? string.Empty));
                return JsonConvert.DeserializeObject<IEnumerable<BancoSeguradora>>(retorno);
            });
        }

        /// <summary>
        /// Sends the record as the "dados" part of a multipart form, and the vehicle document, when
        /// there is one, as the "arquivo" part.
        /// </summary>
        public async Task SalvarDadosCompra(DadosCompra dadosCompra, byte[] documentoVeiculoToByteArray)
        {
            // Retries only on non-success responses. An HttpRequestException from PostAsync is not
            // handled by this policy and propagates at once.
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao salvar os dados da compra.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Salvando dados da compra...");
                // Built inside the delegate so that each attempt posts its own content.
                var content = new MultipartFormDataContent();
                content.Add(new StringContent(JsonConvert.SerializeObject(dadosCompra), Encoding.UTF8, "application/json"), "dados");
                if (documentoVeiculoToByteArray != null)
                    content.Add(new ByteArrayContent(documentoVeiculoToByteArray), "arquivo", "documento-veiculo");
                return await ServiceConnection.HttpClient.PostAsync(AppSettings.URL_POST_DADOS_COMPRA, content);
            });

            // After the last retry the policy returns the failing response instead of throwing, so
            // failure is turned into an exception here.
            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException("Erro salvando dados da compra:" + JsonConvert.SerializeObject(dadosCompra));
        }

        /// <summary>
        /// Returns null when the server has no purchase data for the profile.
        /// </summary>
        public async Task<DadosCompra> GetDadosCompra(long perfilId, string chave)
        {
            var retryPolicy = Policy
                .Handle<HttpRequestException>()
                .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
                => {
                    DependencyService.Get<IErrorService>().TrackError(ex);
                    Console.WriteLine("Ocorreu um erro ao buscar a proposta: " + ex.Message + $", tentando novamente...");
                });
            return await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Obtendo proposta...");
                var retorno = await ServiceConnection.HttpClient.GetAsync(string.Format(AppSettings.URL_GET_PROPOSTA, perfilId, chave));
                // A 404 means there is no data; it returns null without retrying. Other failing
                // statuses throw from EnsureSuccessStatusCode and are retried.
                if (retorno.StatusCode == HttpStatusCode.NotFound) return null;
                retorno.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<DadosCompra>(await retorno.Content.ReadAsStringAsync());
            });
        }

        public async Task AssinarProposta(AssinaturaProposta dadosCompra)
        {
            // Same policy as SalvarDadosCompra: four attempts at most, 2, 4 and 8 s apart.
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao assinar a proposta.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Assinando proposta...");
                var content = new StringContent(JsonConvert.SerializeObject(dadosCompra), Encoding.UTF8, "application/json");
                return await ServiceConnection.HttpClient.PostAsync(AppSettings.URL_POST_ASSINATURA_PROPOSTA, content);
            });

            // The last failing response lands here after the retries are spent.
            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException("Erro assinando proposta:" + JsonConvert.SerializeObject(dadosCompra));
        }

        public async Task RecusarProposta(AssinaturaProposta dadosCompra)
        {
            // Same retry rules as AssinarProposta; network exceptions are not retried.
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao recusar a proposta.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Recusando proposta...");
                var content = new StringContent(JsonConvert.SerializeObject(dadosCompra), Encoding.UTF8, "application/json");
                return await ServiceConnection.HttpClient.PostAsync(AppSettings.URL_POST_RECUSA_PROPOSTA, content);
            });

            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException("Erro recusando proposta:" + JsonConvert.SerializeObject(dadosCompra));
        }

        /// <summary>
        /// Returns null when the server has no policy for the profile.
        /// </summary>
        public async Task<AgendamentoRenovacao> GetDadosApolice(long perfilId, string chave)
        {
            var retryPolicy = Policy
                .Handle<HttpRequestException>()
                .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
                => {
                    DependencyService.Get<IErrorService>().TrackError(ex);
                    Console.WriteLine("Ocorreu um erro ao buscar a apólice: " + ex.Message + $", tentando novamente...");
                });
            return await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Obtendo apólice...");
                var retorno = await ServiceConnection.HttpClient.GetAsync(string.Format(AppSettings.URL_GET_APOLICE, perfilId, chave));
                // A 404 returns null at once; any other failure is retried up to three times.
                if (retorno.StatusCode == HttpStatusCode.NotFound) return null;
                retorno.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<AgendamentoRenovacao>(await retorno.Content.ReadAsStringAsync());
            });
        }
    }
}
