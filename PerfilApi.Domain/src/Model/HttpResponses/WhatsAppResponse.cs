/*
 * Parses the reply to a message send: status, text, the id of the sent message and an error code.
 */
namespace PerfilApi.Domain.Model.HttpResponses
{
    using Newtonsoft.Json;

    public class WhatsAppResponse
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("msg")]
        public string Msg { get; set; }
       
        [JsonProperty("messageSentId")]
        public string MessageSentId { get; set; }

        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }

        /// <summary>
        /// True only when ErrorCode equals "chat_11" exactly; a null or any other code gives false.
        /// </summary>
        public bool ChatEmAtendimento => ErrorCode == "chat_11";
    }
}
