/*
 * Describes a profile's main driver and checks it. Validate gathers every rule failure into a list
 * of messages and calls CalcularIdade so the first-licence age can be compared with the driver's
 * current age.
 */
using PerfilApi.Domain.Model;
using System;
using System.Collections.Generic;

namespace PerfilApi.Domain.Entities
{
    public class CondutorPrincipal
    {
        public ChaveValor RelacaoSegurado { get; set; }
        public int IdadePrimeiraHabilitacao { get; set; }
        public string Cpf { get; set; }
        public string Nome { get; set; }
        public ChaveValor Genero { get; set; }
        public ChaveValor EstadoCivil { get; set; }
        public DateTime DataNascimento { get; set; }
        public DateTime DataPreenchimento { get; set; }
        public long PerfilId {  get; set; }
        public Guid Chave {get;set;}

        /// <summary>
        /// Subtracts the birth year from the current year, then takes one off if the birthday has
        /// not yet come this year. For example, born on 15 June and checked on 14 June 24 years
        /// later: age starts at 24, today minus 24 years falls on 14 June of the birth year, which
        /// is before the birth date, so the result is 23.
        /// </summary>
        public int CalcularIdade()
        {
            DateTime today = DateTime.Today;
            int age = today.Year - DataNascimento.Year;
            if (DataNascimento > today.AddYears(-age)) age--;
            return age;
        }

        /// <summary>
        /// Checks every rule instead of stopping at the first failure; an empty list means all
        /// checks passed. A CPF or name made only of spaces still passes.
        /// </summary>
        public List<string> Validate()
        {
            var erros = new List<string>();

            if (RelacaoSegurado == null)
                erros.Add("Relação com o segurado é obrigatório.");

            int idade = CalcularIdade();
            if (IdadePrimeiraHabilitacao < 16)
                erros.Add("Idade inválida, não pode ser menor que 16 anos.");

            // A first-licence age equal to the current age is accepted.
            if(IdadePrimeiraHabilitacao > idade)
                erros.Add("Idade da primeira habilitação maior que a idade do condutor.");

            if (string.IsNullOrEmpty(Cpf))
                erros.Add("CPF é obrigatório.");

            if (string.IsNullOrEmpty(Nome))
                erros.Add("Nome é obrigatório.");

            if (Genero == null)
                erros.Add("Gênero é obrigatório.");

            if (EstadoCivil == null)
                erros.Add("Estado civil é obrigatório.");


            // Zero and Guid.Empty are the type defaults, so these two checks catch identifiers
            // left unset.
            if (PerfilId == 0)
                erros.Add("Perfil ID é obrigatório.");

            if (Chave == Guid.Empty)
                erros.Add("Chave é obrigatória.");

            return erros;
        }
    }
}
