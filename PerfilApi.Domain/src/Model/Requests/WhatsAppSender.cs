/*
 * Extends the base message payload with send options and optional contact, quick-answer, sector
 * and user ids, all under camelCase JSON keys.
 */
namespace PerfilApi.Domain.Model.Requests
{
    using Newtonsoft.Json;

    public class WhatsAppSender : BaseWhatsAppSender
    {
        /// <summary>
        /// The three bools default to false, so with default serializer settings an unset flag is
        /// sent as false rather than left out.
        /// </summary>
        [JsonProperty("forceSend")]
        public bool ForceSend { get; set; }
        
        [JsonProperty("isWhisper")]
        public bool IsWhisper { get; set; }

        [JsonProperty("verifyContact")]
        public bool VerifyContact { get; set; }

        /// <summary>
        /// These ids are strings and are null unless assigned.
        /// </summary>
        [JsonProperty("contactId")]
        public string ContactId { get; set; }

        [JsonProperty("quickAnswerId")]
        public string QuickAnswerId { get; set; }

        [JsonProperty("quickAnswerComponents")]
        public string QuickAnswerComponents { get; set; }

        [JsonProperty("sectorId")]
        public string SectorId { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }
    }
}
