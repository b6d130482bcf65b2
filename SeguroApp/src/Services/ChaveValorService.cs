/*
 * Returns the configuration rows for a key id. When local rows exist and no refresh is forced,
 * they are served from the local store. Otherwise they are downloaded, and the stored copy for
 * that key id is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PerfilApi.Domain.Model;
using Polly;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Infrastructure;
using SeguroApp.Services.Interfaces;
using Xamarin.Forms;

namespace SeguroApp.Services
{
    public class ChaveValorService : IChaveValorService
    {
        /// <summary>
        /// The store is resolved through DependencyService on every access.
        /// </summary>
        IChaveValorDB ChaveValorDB => DependencyService.Get<IChaveValorDB>();
        public async Task<IEnumerable<ChaveValor>> GetConfiguracaoByKeyId(string keyId, bool forceRefresh = false)
        {
            var chavesValores = ChaveValorDB.GetByKeyId(keyId);
            if (chavesValores.Count() > 0 && !forceRefresh)
            {
                // Delays cached results by AppSettings.DelayLoading before returning them.
                await Task.Delay(AppSettings.DelayLoading);
                // Keeps the first row for each Key. Three cached rows with keys a, a, b return two
                // rows. Downloaded results are returned without this step.
                return chavesValores.GroupBy(p => p.Key).Select(g => g.First()).ToList();
            }
            else
            {
                // Only HttpRequestException is retried: 3 retries with waits of 2, 4 and 8
                // seconds. A deserialisation error escapes on the first attempt.
                return await Policy.Handle<HttpRequestException>()
                    .WaitAndRetryAsync(3, retryAttempt => System.TimeSpan.FromSeconds(System.Math.Pow(2, retryAttempt)),
                    (ex, time) =>
                    {
                        Xamarin.Forms.DependencyService.Get<IErrorService>().TrackError(ex);
                        System.Console.WriteLine($"Ocorreu um erro ao baixar os dados: {ex.Message}, tentando novamente...");
                    }).ExecuteAsync(async () =>
                    {
                        System.Console.WriteLine($"Consultando {keyId}...");
                        var resultado = JsonConvert.DeserializeObject<IEnumerable<ChaveValor>>(await ServiceConnection.HttpClient.GetStringAsync($"https://config.example/api/GetConfiguracoes?code=YOUR_FUNCTION_KEY&key={keyId}"));
                        // Delete-then-add runs only after download and deserialisation succeed, so
                        // a failed fetch leaves the old rows in place.
                        ChaveValorDB.DeleteByKeyId(keyId);
                        ChaveValorDB.AddMany(resultado);
                        return resultado;
                    });
            }
        }
    }
}
