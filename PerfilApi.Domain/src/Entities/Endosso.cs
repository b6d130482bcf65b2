/*
 * Describes one endorsement of a policy, keyed by Chave and Sequencia. It holds a start date, the
 * proposal link and number, the type, optional premium and commission, Agravo, and the policy link
 * and number.
 */
using PerfilApi.Domain.Entities.Enums;
using System;

namespace PerfilApi.Domain.Entities
{
    public class Endosso
    {
        public Guid Chave{ get; set; }
        public int Sequencia { get; set; }
        public DateTime InicioVigencia { get; set; }
        public string UrlProposta { get; set; }
        public string NumeroProposta { get; set; }
        public string Observacao { get; set; }
        public string TipoEndosso { get; set; }
        public double? Premio { get; set; }
        public double? Comissao { get; set; }
        public int Agravo { get; set; }
        public string UrlApolice { get; set; }
        public string Apolice { get; set; }
        public string CodigoCI { get; set; }
    }
}
