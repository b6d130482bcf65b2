using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PerfilApi.Domain.Entities;
using Polly;
using SeguroApp.Infrastructure;
using SeguroApp.Services.Interfaces;
using Xamarin.Forms;

namespace SeguroApp.Services
{
    public class CupomDescontoService : ICupomDescontoService
    {
        public async Task<IEnumerable<CupomDesconto>> GetCupomByCode(string code)
        {
            var retryPolicy = Policy
                .Handle<HttpRequestException>()
                .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
                => {
                    DependencyService.Get<IErrorService>().TrackError(ex);
                    Console.WriteLine("Ocorreu um erro ao buscar o cupom: " + ex.Message + $", tentando novamente...");
                });
            return await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Obtendo cupom...");
                // The escaped code replaces the "[codigo]" placeholder, and a null code becomes
                // empty. GetStringAsync throws on a non-success status, which the policy retries
                // up to three times before the exception reaches the caller.
                var retorno = await ServiceConnection.HttpClient.GetStringAsync(AppSettings.URL_GET_CUPOM.Replace("[codigo]", Uri.EscapeDataString(code ?? string.Empty)));
                return JsonConvert.DeserializeObject<IEnumerable<CupomDesconto>>(retorno);
            });
        }
    }
}
