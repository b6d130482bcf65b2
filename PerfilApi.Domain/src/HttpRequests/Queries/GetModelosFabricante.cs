/*
 * Looks up the Modelo list for a manufacturer key and vehicle type through the "modelos" query
 * under veiculoUrl, waiting synchronously for the response.
 */
namespace PerfilApi.Domain.HttpRequests.Queries
{
    using System;
    using Entities;
    using Entities.Enums;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;

    public class GetModelosFabricante
    {
        private readonly string veiculoUrl;

        public GetModelosFabricante(string veiculoUrl)
        {
            this.veiculoUrl = veiculoUrl;
        }

        public IList<Modelo> GetResult(string fabricante, int tipoVeiculo)
        {
            // The key is escaped so that spaces or "&" cannot break the query string; "A&B" is
            // sent as "A%26B". A null fabricante makes EscapeDataString throw
            // ArgumentNullException.
            var uri = $"{veiculoUrl}modelos?fabricante-key={Uri.EscapeDataString(fabricante)}&tipo-veiculo={tipoVeiculo}";
            using (var client = new HttpClient())
            {
                var response = client.GetStringAsync(uri).Result;
                return
                    JsonConvert.DeserializeObject<IList<Modelo>>(response).ToList();
            }
        }
    }
}
