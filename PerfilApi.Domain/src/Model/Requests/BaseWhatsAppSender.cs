/*
 * Base message payload holding text and a destination number under lowercase JSON keys;
 * WhatsAppSender extends it.
 */
namespace PerfilApi.Domain.Model.Requests
{
    using Newtonsoft.Json;

    public class BaseWhatsAppSender
    {
        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }
    }
}
