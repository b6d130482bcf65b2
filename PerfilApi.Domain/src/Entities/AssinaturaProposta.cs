/*
 * Records a response to a proposal, identified by key and sequence number, together with the
 * device, operating system, platform, language and IP it came from.
 */
using System;

namespace PerfilApi.Domain.Entities
{
    public class AssinaturaProposta
    {
        public Guid Chave { get; set; }
        public int Sequencia { get; set; }
        public string IP { get; set; }
        public string Modelo { get; set; }
        public string Fabricante { get; set; }
        public string NomeDispositivo { get; set; }
        public string VersaoSO { get; set; }
        public string Plataforma { get; set; }
        public string Idioma { get; set; }
        public string TipoDispositivo { get; set; }
        public string UrlProposta { get; set; }
        /// <summary>
        /// Both dates are nullable, so an entry can exist with neither an acceptance nor a refusal
        /// recorded.
        /// </summary>
        public DateTime? DataAceite { get; set; }
        public DateTime? DataRecusa { get; set; }
        public string Motivo { get; set; }
    }
}
