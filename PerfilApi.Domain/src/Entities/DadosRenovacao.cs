/*
 * Renewal data for a profile, linked by PerfilId and Chave: the prior policy document link, the
 * policy number and CodigoCI.
 */
using System;

namespace PerfilApi.Domain.Entities
{
    public class DadosRenovacao
    {
        public long PerfilId { get; set; }
        public Guid Chave { get; set; }
        public string UrlApoliceVeiculo { get; set; }
        public string NumeroApolice { get; set; }
        public string CodigoCI { get; set; }
    }
}
