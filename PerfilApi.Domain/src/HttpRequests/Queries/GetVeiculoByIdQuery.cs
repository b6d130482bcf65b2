/*
 * Looks up one vehicle over HTTP, by manufacturer key plus FIPE code or by FIPE code alone. Each
 * method builds a query URI on the base URL, blocks for the response body, deserializes it as a
 * vehicle list and returns its first entry, or null when the list is empty.
 */
namespace PerfilApi.Domain.HttpRequests.Queries
{
    using System;
    using Entities;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;

    /// <summary>
    /// Vehicle lookup.
    /// </summary>
    public class GetVeiculoByIdQuery
    {
        /// <summary>
        /// Prefixed directly to the endpoint name with no separator added, so it must end with a
        /// slash.
        /// </summary>
        private readonly string veiculoUrl;

        public GetVeiculoByIdQuery(string veiculoUrl)
        {
            this.veiculoUrl = veiculoUrl;
        }

        public Veiculo ByFabricanteResult(string fabricante, string codigoFipe)
        {
            // Both values are escaped. A null value throws before any request is sent.
            var uri = $"{veiculoUrl}GetVeiculoById?code=YOUR_FUNCTION_KEY&fabricante-key={Uri.EscapeDataString(fabricante)}&codigo-fipe={Uri.EscapeDataString(codigoFipe)}";
            using (var httpClient = new HttpClient())
            {
                // A non-success status throws here, and reading Result wraps that error in an
                // AggregateException.
                var response = httpClient.GetStringAsync(uri).Result;
                return
                    JsonConvert.DeserializeObject<IList<Veiculo>>(response).FirstOrDefault();
            }
        }

        public Veiculo ResultByFipe( string codigoFipe)
        {
            // Looks up the vehicle by FIPE code alone, with the same first-match rule.
            var uri = $"{veiculoUrl}GetVeiculoByFipe?code=YOUR_FUNCTION_KEY&codigo-fipe={Uri.EscapeDataString(codigoFipe)}";
            using (var httpClient = new HttpClient())
            {
                var response = httpClient.GetStringAsync(uri).Result;
                return
                    JsonConvert.DeserializeObject<IList<Veiculo>>(response).FirstOrDefault();
            }
        }
    }
}
