/*
 * Request to process quotes for a profile: a processing mode, an optional work item, a renewal
 * reference, the requesting broker, lead quality and quote keys.
 */
namespace PerfilApi.Domain.Model.Requests
{
    using System;
    using PerfilApi.Domain.Entities;
    using PerfilApi.Domain.Entities.Enums;

    public class CotacaoRequest
    {
        public TipoProcessamentoCotacao TipoProcessamentoCotacao { get; set; }
        public Perfil Perfil { get; set; }
        public int? WorkItemId { get; set; }
        public string MesAnoReferenciaRenovacao { get; set; }
        public string CorretorSolicitante { get; set; }
        public QualidadeLead QualidadeLead { get; set; }
        /// <summary>
        /// Holds Guid keys only, not quote objects; a null array and an empty array are different
        /// values.
        /// </summary>
        public Guid[] Cotacoes { get; set; }
    }
}
