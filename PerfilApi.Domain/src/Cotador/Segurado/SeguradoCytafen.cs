/*
 * Holds the insured person's data for a quote. Its first seven fields repeat CondutorAger's,
 * followed by postal code, email, two phone objects, the relation between insured and driver, and
 * a boolean flag.
 */
using System;

namespace PerfilApi.Domain.Cotador.Segurado
{
    public class SeguradoCytafen
    {
        public string CpfCnpj { get; set; }
        public string NomeCompleto { get; set; }
        public DateTime DataNascimento { get; set; }
        public string Sexo { get; set; }
        public string EstadoCivil { get; set; }
        public DateTime DataHabilitacao { get; set; }
        public string NumeroHabilitacao { get; set; }
        public string Cep { get; set; }
        public string Email { get; set; }
        public TelefoneResidencial TelefoneResidencial { get; set; }
        public TelefoneCelular TelefoneCelular { get; set; }
        public string RelacaoSeguradoCondutor { get; set; }
        /// <summary>
        /// A bool defaults to false, so an unset flag reads as false.
        /// </summary>
        public bool Perfil { get; set; }

    }
}
