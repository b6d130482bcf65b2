using Newtonsoft.Json;
using System.Linq;

namespace PerfilApi.Domain.Entities.Zenvia
{
    /// <summary>
    /// The JSON root must be "sendSmsRequest" for the SMS send call.
    /// </summary>
    public class ZenviaRequest
    {
        /// <summary>
        /// The property name is fixed by the JSON contract. Renaming the C# member does not change
        /// the payload.
        /// </summary>
        [JsonProperty("sendSmsRequest")]
        public Sendsmsrequest SendSmsRequest { get; set; }
    }

    /// <summary>
    /// Referência: https://zenvia.github.io/zenvia-openapi-spec/#/default/post_multiple
    /// </summary>
    public class Sendsmsrequest
    {
        /// <summary>
        /// Obrigatório - Identificador do remetente que será aprovado pela operadora de telefonia.
        /// </summary>
        [JsonProperty("from")]
        public string From { get; set; }

        /// <summary>
        /// Obrigatório - Número do celular para o envio da mensagem. O número deve conter o código DDI do país do celular + DDD + número do celular.
        /// </summary>
        [JsonProperty("to")]
        public string To { get; set; }

        /// <summary>
        /// Obrigatório - Caracteres da mensagem que será enviada via SMS.
        /// </summary>
        [JsonProperty("msg")]
        public string Msg { get; set; }

        /// <summary>
        /// Obrigatório - Opção de callback para retorno do status de recebimento ou status do envio da mensagem ao destinatário.
        /// 
        /// Valores: NONE - Sem retorno de status,
        ///          FINAL_ONLY - Retorno apenas do status final de entrega da mensagem, causadas por erros definitivos do aparelho celular.
        ///          ALL - Retorno de todos os status do destinatário e operadora.
        /// </summary>
        [JsonProperty("callbackOption")]
        public string? CallbackOption { get; set; }

        /// <summary>
        /// Opcional - Campo utilizado para identificar cada um dos envios feitos
        /// </summary>
        [JsonProperty("id")]
        public string? Id { get; set; }

        /// <summary>
        /// Opcional- Campo para informar a chave de sua neogociação em caso de envio com Pool SMS Multi.
        /// 
        /// Obs: Para esse parâmetro ser utilizado, deve ser unir ao seu comercial para que a sua Neogociação possa ser interligada com as Neogociações da Zenvia.
        /// </summary>
        [JsonProperty("aggregateId")]
        public string? AggregateId { get; set; }

        /// <summary>
        /// Opcional
        /// 
        /// Padrão: False
        /// 
        /// Possibilita que uma mensagem do tipo flash SMS seja enviada (Mensagem sai direto na tela do aparelho para o destinario).
        /// </summary>
        [JsonProperty("flashSms")]
        public bool FlashSms { get; set; }
    }
}
