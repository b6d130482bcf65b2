/*
 * Opens a support ticket by POSTing the serialised Atendimento and retrying on HTTP failure
 * responses.
 */
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PerfilApi.Domain.Model;
using Polly;
using SeguroApp.Services.Interfaces;
using Xamarin.Forms;

namespace SeguroApp.Services
{
    class AtendimentoService : IAtendimentoService
    {

        public async Task GerarNovoAtendimento(Atendimento atendimento)
        {
            // The Polly policy treats any non-success status as a failure. It retries 3 times
            // after the first attempt, waiting 2^n seconds (2, 4, then 8): at most 4 requests and
            // 14 seconds of waiting. Exceptions thrown by HttpClient are not handled by this
            // policy and propagate at once.
            var response = await Policy.HandleResult<System.Net.Http.HttpResponseMessage>(message => !message.IsSuccessStatusCode)
                        .WaitAndRetryAsync(3, retryAttempt => System.TimeSpan.FromSeconds(System.Math.Pow(2, retryAttempt)),
                        (ex, time) =>
                        {
                            Xamarin.Forms.DependencyService.Get<IErrorService>().TrackRetryError(ex);
                            System.Console.WriteLine($"Ocorreu um erro ao abrir o atendimento.");
                        }).ExecuteAsync(async () =>
                        {

                            System.Console.WriteLine($"abrindo atendimento...");

                            var json = JsonConvert.SerializeObject(atendimento);
                            System.Console.WriteLine(json);
                            var content = new System.Net.Http.StringContent(json, Encoding.UTF8, "application/json");
                            return await ServiceConnection.HttpClient.PostAsync($"https://workitems.example/api/CriaAtendimentoUsuario?code=YOUR_FUNCTION_KEY", content);
                        });
            // Reached with a failure status only when all retries returned one. The exception
            // carries the serialised ticket.
            if (!response.IsSuccessStatusCode)
            {
                throw new System.ApplicationException("Erro abrindo atendimento:" + JsonConvert.SerializeObject(atendimento));
            }
        }
    }
}
