/*
 * Insured vehicle for a profile, keyed by PerfilId, holding a catalog id, plate, years and several
 * answers kept as strings.
 */
namespace PerfilApi.Domain.Model
{
    using System.ComponentModel.DataAnnotations;

    public class VeiculoSegurado
    {
        public int VeiculoId { get; set; }
        public string Placa { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        /// <summary>
        /// ZeroKM and the option fields after it are strings, not bools, so whatever text the
        /// caller sends is stored unchanged.
        /// </summary>
        public string ZeroKM { get; set; }
        public string Combustivel { get; set; }
        public string KitGas { get; set; }
        public string Alienado { get; set; }
        public string Rastreador { get; set; }
        public string Antifurto { get; set; }
        public string CepPernoite { get; set; }
        [Key]
        public long PerfilId { get; set; }
    }
}
