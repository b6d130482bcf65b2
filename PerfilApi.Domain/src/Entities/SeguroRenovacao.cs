using PerfilApi.Domain.Model;
using System;

namespace PerfilApi.Domain.Entities
{
    /// <summary>
    /// This holds renewal data for the policy being replaced.
    /// </summary>
    public class SeguroRenovacao
    {
        public long PerfilId { get; set; }

        public Guid Chave { get; set; }

        /// <summary>
        /// Bonus pode variar de 0 - 10
        /// </summary>
        public int Bonus { get; set; }

        /// <summary>
        /// KEY da Seguradora atual
        /// </summary>
        public ChaveValor SeguradoraId { get; set; }

        /// <summary>
        /// Validade Final da Apólice anterior
        /// </summary>
        public DateTime VigenciaFinalAnterior { get; set; }

        public DateTime DataPreenchimento { get; set; }

        public string Apolice { get; set; }

        public string CodigoCI { get; set; }


        /// <summary>
        /// A schedule, when present, sets the previous end date. Without one, a past-year date
        /// moves forward by only one year, even if it is several years behind.
        /// </summary>
        public void AtualizaDadosRenovacao(AgendamentoRenovacao agendamentoRenovacao)
        {
            if (agendamentoRenovacao is not null)
            {
                this.VigenciaFinalAnterior = agendamentoRenovacao.DataFimVigencia;
            }
            //Caso a vigência seja de um ano anterior ao atual, avança somente 1 ano
            else if (this.VigenciaFinalAnterior.Year < DateTime.UtcNow.Year)
            {
                this.VigenciaFinalAnterior = this.VigenciaFinalAnterior.AddYears(1);
            }

            // Each call raises the bonus by one, capped at 10. Calling it twice for the same
            // renewal adds two.
            if (Bonus < 10)
            {
               Bonus = Bonus + 1;
            }
        }
    }
}
