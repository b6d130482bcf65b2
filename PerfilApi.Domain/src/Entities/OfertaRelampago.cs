/*
 * Records one flash offer for a profile Chave: the insurer, when the offer was sent and when it
 * expires.
 */
using PerfilApi.Domain.Entities.Enums;
using System;

namespace PerfilApi.Domain.Entities
{
    public class OfertaRelampago
    {
        public long Id { get; set; }
        public Guid Chave { get; set; }
        public SeguradoraEnum SeguradoraEnum { get; set; }
        public DateTime DataEnvioOferta { get; set; }
        public DateTime DataExpiracaoOferta { get; set; }
    }
}
