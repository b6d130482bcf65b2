/*
 * Details of the insured person for a profile, such as identity, contact, marital status and
 * licence age.
 */
namespace PerfilApi.Domain.Model
{
    using System;
    using System.ComponentModel.DataAnnotations;

    public class Segurado
    {
        public string CpfCnpj { get; set; }
        public string Nome { get; set; }
        public string CepResidencia { get; set; }
        public DateTime DataNascimento { get; set; }
        /// <summary>
        /// Both CpfCnpj and this flag must be set together; the class does not check them against
        /// each other.
        /// </summary>
        public bool IsCnpj { get; set; }
        public string Email { get; set; }
        public string Celular { get; set; }
        public bool CondutorPrincipalEhOutraPessoa { get; set; }
        public string Genero { get; set; }
        public string EstadoCivil { get; set; }
        public short IdadePrimeiraHabilitacao { get; set; }
        /// <summary>
        /// PerfilId is the key, so each profile has at most one Segurado row.
        /// </summary>
        [Key]
        public long PerfilId { get; set; }
    }
}
