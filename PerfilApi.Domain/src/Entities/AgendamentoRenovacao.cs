/*
 * Holds one scheduled renewal for a profile's policy: the reference month-year, coverage end date,
 * policy number and link, the insured's name and document, and a flag marking it processed.
 */
using System;

namespace PerfilApi.Domain.Entities
{
    public class AgendamentoRenovacao
    {
        public string MesAnoReferencia { get; set; }
        public long PerfilId { get; set; }
        public Guid Chave { get; set; }
        public int WorkItemId { get; set; }
        public DateTime DataFimVigencia { get; set; }
        public string UrlApolice { get; set; }
        public string Apolice { get; set; }
        public string CodigoCI { get; set; }
        public bool Processado { get; set; }
        public string CpfCnpj { get; set; }
        public string NomeSegurado { get; set; }
    }
}
