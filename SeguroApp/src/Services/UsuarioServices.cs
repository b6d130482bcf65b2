using System;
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
    public class UsuarioServices : IUsuarioServices
    {
        /// <summary>
        /// Returns the user as the server stored it, with its Id.
        /// </summary>
        public async Task<Usuario> Salvar(Usuario usuario)
        {
            // Post has already thrown on a non-success status, so this body comes from a
            // successful response.
            var httpResponse = await Post(AppSettings.URL_POST_USUARIO, usuario, "salvar o usuário");
            return JsonConvert.DeserializeObject<Usuario>(await httpResponse.Content.ReadAsStringAsync());
        }

        public async Task SendAuthEmail(Usuario usuario)
        {
            await Post(AppSettings.URL_POST_USUARIO_CODIGO_EMAIL, usuario, "enviar o código por e-mail");
        }

        public async Task SendAuthSMS(Usuario usuario)
        {
            await Post(AppSettings.URL_POST_USUARIO_CODIGO_SMS, usuario, "enviar o código por SMS");
        }

        /// <summary>
        /// Returns null when the server does not accept the code.
        /// </summary>
        public async Task<Usuario> ValidarCodigoEmail(string email, string codigo)
        {
            // A null email is sent as an empty value.
            return await GetUsuario(string.Format(AppSettings.URL_GET_USUARIO_CODIGO_EMAIL, Uri.EscapeDataString(email ?? string.Empty), codigo));
        }

        public async Task<Usuario> ValidarCodigoSMS(string telefone, string codigo)
        {
            return await GetUsuario(string.Format(AppSettings.URL_GET_USUARIO_CODIGO_SMS, Uri.EscapeDataString(telefone ?? string.Empty), codigo));
        }

        public async Task UpdatePerfil(Perfil item)
        {
            await Post(AppSettings.URL_POST_USUARIO_PERFIL, item, "atualizar o perfil do usuário");
        }

        /// <summary>
        /// Shared by every POST here: at most four attempts, 2, 4 and 8 s apart, retried only on a
        /// non-success status. Returns only a successful response; otherwise it throws an
        /// ApplicationException naming acao.
        /// </summary>
        async Task<HttpResponseMessage> Post(string url, object item, string acao)
        {
            var retryPolicy = Policy
              .HandleResult<HttpResponseMessage>(message => !message.IsSuccessStatusCode)
              .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
              => {
                  DependencyService.Get<IErrorService>().TrackRetryError(ex);
                  // acao completes the sentence "Ocorreu um erro ao ...", so callers pass it as an
                  // infinitive phrase.
                  Console.WriteLine($"Ocorreu um erro ao {acao}.");
              });
            var httpResponse = await retryPolicy.ExecuteAsync(async () =>
            {
                var content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
                return await ServiceConnection.HttpClient.PostAsync(url, content);
            });

            if (!httpResponse.IsSuccessStatusCode) throw new ApplicationException($"Erro ao {acao}:" + JsonConvert.SerializeObject(item));
            return httpResponse;
        }

        async Task<Usuario> GetUsuario(string url)
        {
            var retryPolicy = Policy
                .Handle<HttpRequestException>()
                .WaitAndRetryAsync(3, attempt => TimeSpan.FromSeconds(Math.Pow(2, attempt)), onRetry: (ex, time)
                => {
                    DependencyService.Get<IErrorService>().TrackError(ex);
                    Console.WriteLine("Ocorreu um erro ao validar o código: " + ex.Message + $", tentando novamente...");
                });
            return await retryPolicy.ExecuteAsync(async () =>
            {
                Console.WriteLine($"Validando código...");
                var retorno = await ServiceConnection.HttpClient.GetAsync(url);
                // A 404 returns null at once, which callers read as a rejected code. Other failing
                // statuses throw and are retried.
                if (retorno.StatusCode == HttpStatusCode.NotFound) return null;
                retorno.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<Usuario>(await retorno.Content.ReadAsStringAsync());
            });
        }
    }
}
