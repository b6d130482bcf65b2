using System;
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
    public class RenovacaoServices : IRenovacaoServices
    {
        /// <summary>
        /// Sends the record as the "dados" part of a multipart form, and the policy image, when
        /// there is one, as the "arquivo" part.
        /// </summary>
        public async Task SalvarDadosRenovacao(DadosRenovacao dadosRenovacao, byte[] apoliceToByteArray)
        {
            // Only non-success responses are retried; an HttpRequestException from PostAsync
            // propagates without retry.
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao salvar os dados da renovação.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Salvando dados da renovação...");
                // The multipart content is rebuilt for each attempt. The image part, when present,
                // goes with the file name "apolice".
                var content = new MultipartFormDataContent();
                content.Add(new StringContent(JsonConvert.SerializeObject(dadosRenovacao), Encoding.UTF8, "application/json"), "dados");
                if (apoliceToByteArray != null)
                    content.Add(new ByteArrayContent(apoliceToByteArray), "arquivo", "apolice");
                return await ServiceConnection.HttpClient.PostAsync(AppSettings.URL_POST_DADOS_RENOVACAO, content);
            });

            // After four failed attempts, 2, 4 and 8 s apart, the last response arrives here and
            // is turned into an exception.
            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException("Erro salvando dados da renovação:" + JsonConvert.SerializeObject(dadosRenovacao));
        }
    }
}
