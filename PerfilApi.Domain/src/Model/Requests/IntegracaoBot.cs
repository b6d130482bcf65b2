/*
 * Links a phone number and a conversation type to the integration URL to use.
 */
namespace PerfilApi.Domain.Model.Requests
{
    using PerfilApi.Domain.Entities.Enums;

    public class IntegracaoBot
    {
        public string Number { get; set; }
        public TipoConversa TipoConversa { get; set; }
        public string UrlIntegracao { get; set; }
    }
}
