/*
 * Deserialization target for an address lookup reply whose JSON uses lowercase keys; each
 * JsonProperty maps one key onto a PascalCase property.
 */
namespace PerfilApi.Domain.Model.HttpResponses
{
    using Newtonsoft.Json;

    public class Endereco
    {
        /// <summary>
        /// Every field is a string, including the postal code and the numeric codes, so leading
        /// zeros are kept.
        /// </summary>
        [JsonProperty("cep")]
        public string Cep { get; set; }

        [JsonProperty("logradouro")]
        public string Logradouro { get; set; }

        [JsonProperty("complemento")]
        public string Complemento { get; set; }

        [JsonProperty("bairro")]
        public string Bairro { get; set; }

        [JsonProperty("localidade")]
        public string Localidade { get; set; }

        [JsonProperty("uf")]
        public string Uf { get; set; }

        [JsonProperty("ibge")]
        public string Ibge { get; set; }

        [JsonProperty("gia")]
        public string Gia { get; set; }

        [JsonProperty("ddd")]
        public string DDD { get; set; }

        [JsonProperty("siafi")]
        public string Siafi { get; set; }
    }
}
