/*
 * Plain data holder for a main driver: document number, full name, birth and licence dates, sex,
 * marital status and licence number, all settable.
 */
using System;

namespace PerfilApi.Domain.Cotador.Condutor
{
    public class CondutorAger
    {
        public string CpfCnpj { get; set; }
        public string NomeCompleto { get; set; }
        public DateTime DataNascimento { get; set; }
        public string Sexo { get; set; }
        public string EstadoCivil { get; set; }
        public DateTime DataHabilitacao { get; set; }
        public string NumeroHabilitacao { get; set; }
    }
}
