/*
 * Builds a request body whose tokens object carries the insured's name, a verification code, the
 * vehicle and the quote result. Each value goes under the snake_case JSON name set on its
 * property.
 */
using Newtonsoft.Json;

namespace PerfilApi.Domain.Entities.Mautic.Emails
{
    public class EmailAutenticacaoRequest
    {
        [JsonProperty("tokens")]
        public Tokens Tokens { get; set; }

    }

    public class Tokens
    {
        [JsonProperty("nome_segurado")]
        public string NomeSegurado { get; set; }


        [JsonProperty("codigo_verificacao")]
        public string CodigoVerificacao { get; set; }


        [JsonProperty("veiculo")]
        public string Veiculo { get; set; }


        [JsonProperty("resultado_cotacao")]
        public string ResultadoCotacao { get; set; }

    }
}
