/*
 * Fetches the Entities.SeguroRenovacao of a profile from the "seguro-renovacao" sub-path of that
 * profile's resource, blocking on the call and deserializing the JSON body.
 */
namespace PerfilApi.Domain.HttpRequests.Queries
{
    using Entities;
    using Newtonsoft.Json;
    using PerfilApi.Domain.Model;
    using System.Net.Http;

    public class GetPerfilRenovacaoQuery
    {
        private readonly string perfilUrl;


        public GetPerfilRenovacaoQuery(string perfilUrl)
        {
            this.perfilUrl = perfilUrl;
        }

        public Entities.SeguroRenovacao GetResult(PerfilChave perfilChave)
        {
            var uri = $"{perfilUrl}perfis/{perfilChave.Id}/{perfilChave.Chave}/seguro-renovacao";
            using (var httpClient = new HttpClient())
            {
                // GetStringAsync fails on a non-success status, and .Result wraps that failure in
                // an AggregateException.
                var response = httpClient.GetStringAsync(uri).Result;
                return
                    JsonConvert.DeserializeObject<Entities.SeguroRenovacao>(response);
            }
        }
    }
}
