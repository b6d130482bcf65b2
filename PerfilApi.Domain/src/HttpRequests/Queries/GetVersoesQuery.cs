/*
 * Retrieves the Veiculo list for a manufacturer key, vehicle type and model through a "Veiculos"
 * query under veiculoUrl, waiting synchronously and deserializing the JSON list.
 */
namespace PerfilApi.Domain.HttpRequests.Queries
{
    using System;
    using PerfilApi.Domain.Entities;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Net.Http;

    public class GetVersoesQuery
    {
        private readonly string veiculoUrl;

        public GetVersoesQuery(string veiculoUrl)
        {
            this.veiculoUrl = veiculoUrl;
        }

        public IList<Veiculo> GetResult(string fabricante, int tipoVeiculo, string modelo)
        {
            // Both string arguments are escaped for the query, and a null value in either throws.
            // The "Veiculos" segment is sent with its capital V exactly as written.
            var uri = $"{veiculoUrl}Veiculos?fabricante-key={Uri.EscapeDataString(fabricante)}&tipo-veiculo={tipoVeiculo}&modelo={Uri.EscapeDataString(modelo)}";
            using (var client = new HttpClient())
            {
                var response = client.GetStringAsync(uri).Result;
                return
                    JsonConvert.DeserializeObject<IList<Veiculo>>(response);
            }
        }
    }
}
