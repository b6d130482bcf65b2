/*
 * Profile record keyed by a long Id. It carries push identifiers, vehicle type, status, platform,
 * a test flag, and the dates for filling in, policy term, calculation validity and last change.
 */
namespace PerfilApi.Domain.Model
{
    using PerfilApi.Domain.Entities.Enums;
    using System;
    using System.ComponentModel.DataAnnotations;

    public class Perfil
    {
        [Key]
        public long Id { get; set; }
        public string PushToken { get; set; }
        public string PlayerId { get; set; }
        public TipoVeiculo TipoVeiculo { get; set; }
        public DateTime DataInicioPreenchimento { get; set; }
        /// <summary>
        /// Only DataInicioPreenchimento is required; the other dates are nullable and stay null
        /// until set.
        /// </summary>
        public DateTime? DataInicioVigencia { get; set; }
        public DateTime? DataFimVigencia { get; set; }
        public Entities.Status Status { get; set; }
        
        public DateTime? DataValidadeCalculo { get; set; }

        public DateTime? DataModificacao { get; set; }
        
        public TipoPlataforma TipoPlataforma { get; set; }

        public bool IsTeste { get; set; }
    }
}
