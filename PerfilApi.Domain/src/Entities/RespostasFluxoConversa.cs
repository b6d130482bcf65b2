using PerfilApi.Domain.Entities.Enums;

namespace PerfilApi.Domain.Entities
{
    /// <summary>
    /// Possíveis respostas de um determinado fluxo
    /// </summary>
    public class RespostasFluxoConversa
    {
        /// <summary>
        /// This holds one recorded answer per phone, conversation type and step.
        /// </summary>
        public string Celular { get;  set; }

        public TipoConversa TipoConversa { get; set; }

        public int Passo { get;  set; }

        public string Resposta { get;  set; }
    }
}
