/*
 * Reads one Entities.Perfil from "perfis/{Id}/{Chave}" under perfilUrl, blocking until the JSON
 * arrives and then deserializing it.
 */
namespace PerfilApi.Domain.HttpRequests.Queries
{
    using Entities;
    using Newtonsoft.Json;
    using PerfilApi.Domain.Model;
    using System.Net.Http;

    public class GetPerfilByIdQuery
    {
        private readonly string perfilUrl;


        public GetPerfilByIdQuery(string perfilUrl)
        {
            this.perfilUrl = perfilUrl;
        }

        public Entities.Perfil GetResult(PerfilChave perfilChave)
        {
            // The Guid is written in its default hyphenated 36-character form inside the path.
            var uri = $"{perfilUrl}perfis/{perfilChave.Id}/{perfilChave.Chave}";
            using (var httpClient = new HttpClient())
            {
                var response = httpClient.GetStringAsync(uri).Result;
                return
                    JsonConvert.DeserializeObject<Entities.Perfil>(response);
            }
        }
    }
}
