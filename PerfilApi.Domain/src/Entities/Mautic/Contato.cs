using Newtonsoft.Json;

namespace PerfilApi.Domain.Entities.Mautic
{
    /// <summary>
    /// The JSON names follow the contact API field names. Email is the lookup key.
    /// </summary>
    public class Contato
    {
        /// <summary>
        /// Nome do segurado contido na base de emails workEmail
        /// </summary>
        [JsonProperty("firstname")]
        public string Firstname { get; set; }


        [JsonProperty("lastname")]
        public string Lastname { get; set; }

        /// <summary>
        /// Email que utilizado para filtrar na base de dados no Mautic (cadastrada no DATABASE_COLUMN = workEmail)
        /// </summary>
        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Celular que será informado para WhatsApp ou SMS
        /// </summary>
        [JsonProperty("mobile")]
        public string Mobile { get; set; }

    }
}
