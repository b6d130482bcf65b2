/*
 * Serializes a PerfilChave to JSON and sends it by PUT to the "perfis/enviar" path under
 * perfilUrl; no response body is read.
 */
namespace PerfilApi.Domain.HttpRequests.Commands
{
    using Model;
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;

    public class EnviarCotacaoCommand
    {
        /// <summary>
        /// Joined to the path with no separator, so it needs a trailing slash or the last segment
        /// runs straight into "perfis".
        /// </summary>
        private readonly string perfilUrl;

        public EnviarCotacaoCommand(string perfilUrl)
        {
            this.perfilUrl = perfilUrl;
        }

        public async Task Execute(PerfilChave perfilChave)
        {
            var serializedPerfil = JsonConvert.SerializeObject(perfilChave);

            using (var client = new HttpClient())
            {
                var content = new StringContent(serializedPerfil, Encoding.UTF8, "application/json");
                // The response is checked, so error statuses raise an exception.
                var response = await client.PutAsync($"{perfilUrl}perfis/enviar", content);
                response.EnsureSuccessStatusCode();
            }
        }
    }
}
