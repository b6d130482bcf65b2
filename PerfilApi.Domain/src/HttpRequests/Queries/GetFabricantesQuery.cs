/*
 * Fetches the Fabricante list for a vehicle type from "fabricantes/{type}" under veiculoUrl,
 * blocking on the HTTP call and deserializing the JSON array.
 */
namespace PerfilApi.Domain.HttpRequests.Queries
{
    using Entities;
    using Entities.Enums;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Net.Http;

    public class GetFabricantesQuery
    {
        private readonly string veiculoUrl;

        public GetFabricantesQuery(string veiculoUrl)
        {
            this.veiculoUrl = veiculoUrl;
        }

        public IList<Fabricante> GetResult(TipoVeiculo tipoVeiculo)
        {
            // The enum goes in as its integer, so a TipoVeiculo of value 2 gives "fabricantes/2".
            var uri = $"{veiculoUrl}fabricantes/{(int)tipoVeiculo}";
            using (var client = new HttpClient())
            {
                var response = client.GetStringAsync(uri).Result;
                return
                    JsonConvert.DeserializeObject<IList<Fabricante>>(response);
            }
        }
    }
}
