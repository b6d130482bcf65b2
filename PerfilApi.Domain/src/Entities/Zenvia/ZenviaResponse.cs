/*
 * Maps the JSON body of an SMS-send response. The outer sendSmsResponse object wraps the status
 * and detail codes and their descriptions.
 */
using Newtonsoft.Json;

namespace PerfilApi.Domain.Entities.Zenvia
{
    /// <summary>
    /// HTTP Status: 200
    /// </summary>
    public class ZenviaResponse
    {
        [JsonProperty("sendSmsResponse")]
        public Sendsmsresponse SendSmsResponse { get; set; }
    }

    /// <summary>
    /// Every field is marked optional, so code reading this response should allow any of them to be
    /// null.
    /// </summary>
    public class Sendsmsresponse
    {
        /// <summary>
        /// Opcional
        /// </summary>
        [JsonProperty("statusCode")]
        public string StatusCode { get; set; }
        
        /// <summary>
        /// Opcional
        /// </summary>
        [JsonProperty("statusDescription")]
        public string? StatusDescription { get; set; }

        /// <summary>
        /// Opcional
        /// </summary>
        [JsonProperty("detailCode")]
        public string? DetailCode { get; set; }

        /// <summary>
        /// Opcional
        /// </summary>
        [JsonProperty("detailDescription")]
        public string? DetailDescription { get; set; }
    }
}
