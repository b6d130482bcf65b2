using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Polly;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Infrastructure;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using Xamarin.Forms;

namespace SeguroApp.Services
{
    /// <summary>
    /// Keeps each error in the local log and posts it to the error endpoint of the platform. It
    /// never throws into its caller: a failure to log or send is only written to the console.
    /// </summary>
    public class ErrorService : IErrorService
    {
        IDataStore<LogErro> LogErroDB => DependencyService.Get<IDataStore<LogErro>>();

        public void TrackError(Exception ex, string errorMessage = null)
        {
            try
            {
                var logErro = new LogErro(ex);
                if (!string.IsNullOrEmpty(errorMessage))
                    logErro.Erro = $"{errorMessage}: {logErro.Erro}";
                // Not awaited. Registrar catches its own failures, so the discarded task does not
                // fault.
                _ = Registrar(logErro);
            }
            catch (Exception erro)
            {
                Console.WriteLine($"Não foi possível registrar o erro: {erro.Message}");
            }
        }

        public void TrackRetryError(DelegateResult<HttpResponseMessage> ex)
        {
            // Fire-and-forget like TrackError, so the retry callback does not wait for the upload.
            _ = Registrar(new LogErro(ex));
        }

        public async Task TrackError(string errorMessage)
        {
            await Registrar(new LogErro { Erro = errorMessage });
        }

        async Task Registrar(LogErro logErro)
        {
            try
            {
                Console.WriteLine($"Erro: {logErro.Erro}");
                // Stored locally before posting, so the record stays even when the post fails.
                LogErroDB.AddItem(logErro);
                var content = new StringContent(JsonConvert.SerializeObject(logErro), Encoding.UTF8, "application/json");
                // Every platform other than iOS uses the Android endpoint.
                var url = Device.RuntimePlatform == Device.iOS ? AppSettings.URL_POST_ERROR_IOS : AppSettings.URL_POST_ERROR_ANDROID;
                // The response status is not checked; only exceptions reach the catch.
                await ServiceConnection.HttpClient.PostAsync(url, content);
            }
            catch (Exception erro)
            {
                Console.WriteLine($"Não foi possível registrar o erro: {erro.Message}");
            }
        }
    }
}
