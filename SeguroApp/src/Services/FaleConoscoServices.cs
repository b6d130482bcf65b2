using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PerfilApi.Domain.Model;
using Polly;
using SeguroApp.Infrastructure;
using SeguroApp.Services.Interfaces;
using Xamarin.Forms;

namespace SeguroApp.Services
{
    public class FaleConoscoServices : IFaleConoscoServices
    {
        public async Task Salvar(FaleConosco faleConosco)
        {
            // Retries up to three times, after 2, 4 and 8 s, on non-success responses only. An
            // exception from PostAsync is not retried.
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  Console.WriteLine($"Ocorreu um erro ao enviar a mensagem.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Enviando mensagem...");
                var content = new StringContent(JsonConvert.SerializeObject(faleConosco), Encoding.UTF8, "application/json");
                return await ServiceConnection.HttpClient.PostAsync(AppSettings.URL_POST_FALE_CONOSCO, content);
            });

            // The policy hands back the last failing response rather than throwing, so the failure
            // surfaces here.
            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException("Erro enviando mensagem:" + JsonConvert.SerializeObject(faleConosco));
        }
    }
}
