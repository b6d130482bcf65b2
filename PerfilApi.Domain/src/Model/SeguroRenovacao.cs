/*
 * Renewal data for a profile: a short Bonus, the previous SeguradoraId, the previous term's end
 * date and the fill-in date, keyed by PerfilId.
 */
namespace PerfilApi.Domain.Model
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class SeguroRenovacao
    {
        [Key]
        public long PerfilId { get; set; }
        public short Bonus { get; set; }
        public string SeguradoraId { get; set; }
        public DateTime VigenciaFinalAnterior { get; set; }
        public DateTime DataPreenchimento { get; set; }
    }
}
