/*
 * Answers about how the insured vehicle is used, for a profile. All answers are strings except the
 * nullable SinistrosAnoAnterior.
 */
namespace PerfilApi.Domain.Model
{
    using System.ComponentModel.DataAnnotations;

    public class Seguro
    {
        public string TipoSeguro { get; set; }
        public string TipoResidencia { get; set; }
        public string QuantidadeVeiculosResidencia { get; set; }
        public string GaragemResidencia { get; set; }
        public string GaragemTrabalho { get; set; }
        public string GaragemEstudo { get; set; }
        public string Profissao { get; set; }
        public string DistanciaAteTrabalho { get; set; }
        public string TipoUso { get; set; }
        public string PCD { get; set; }
        public string UsadoResidentes { get; set; }
        public string KmMensal { get; set; }
        public string UsadoEstudo { get; set; }
        public string UsadoTrabalho { get; set; }
        public string FaixaEtariaDependentes { get; set; }
        /// <summary>
        /// Nullable, so an unanswered count stays null instead of becoming zero.
        /// </summary>
        public short? SinistrosAnoAnterior { get; set; }
        /// <summary>
        /// Because PerfilId is the key, there is at most one Seguro per profile.
        /// </summary>
        [Key]
        public long PerfilId { get; set; }
    }
}
