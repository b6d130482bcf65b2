/*
 * Seguro holds one profile's insurance-usage answers as ChaveValor pairs, plus policy dates,
 * identified by PerfilId and Chave. Validate lists a Portuguese message for each required answer
 * that is null. AtualizaDadosRenovacao sets a one-year policy term from a renewal schedule.
 * EhRenovacao reports whether TipoSeguro's Key is "1", and a null TipoSeguro gives false.
 */
using PerfilApi.Domain.Entities.Enums;
using PerfilApi.Domain.Model;
using System;
using System.Collections.Generic;

namespace PerfilApi.Domain.Entities
{
    /// <summary>
    /// Informações para utilização do seguro
    /// </summary>
    public class Seguro
    {
        /// <summary>
        /// PerfilId and Chave link this record to the same profile as Segurado and VeiculoSegurado,
        /// which reject a zero id and an empty Guid in the same way.
        /// </summary>
        public long PerfilId { get; set; }

        public Guid Chave { get; set; }

        public ChaveValor GaragemResidencia { get; set; }

        public ChaveValor GaragemTrabalho { get; set; }

        public ChaveValor GaragemEstudo { get; set; }

        public ChaveValor TipoUso { get; set; }

        public ChaveValor UsadoResidentes { get; set; } //Mora com menores de 26 anos

        public ChaveValor FaixaEtariaDependentes { get; set; }

        public ChaveValor QuantidadeVeiculosResidencia { get; set; }

        public ChaveValor TipoResidencia { get; set; }

        public ChaveValor KmMensal { get; set; }

        public ChaveValor DistanciaAteTrabalho { get; set; }

        public ChaveValor PCD { get; set; }

        /// <summary>
        /// É isento de pagar impostos
        /// </summary>
        public ChaveValor IsencaoFiscal { get; set; }

        public ChaveValor Profissao { get; set; }

        /// <summary>
        /// Novo Seguro / Renovação
        /// </summary>
        public ChaveValor TipoSeguro { get; set; } 

        /// <summary>
        /// O Veículo é usado para estudar (locomoção)
        /// </summary>
        public ChaveValor UsadoEstudo { get; set; } 

        public ChaveValor UsadoTrabalho { get; set; }//Diario,Eventual

        public ChaveValor PeriodoDeUso { get; set; }

        /// <summary>
        /// Usado em seguradoras que o Segurado é parceiro de um moto clube
        /// </summary>
        public ChaveValor AssociadoMotoClube { get; set; } 

        /// <summary>
        /// Obs: Somente de Renovação - Em caso de Novo Seguro, colocar null
        /// </summary>
        public short? SinistrosAnoAnterior { get; set; } 

        public DateTime DataPreenchimento { get; set; }

        public DateTime VigenciaInicial { get; set; }

        public DateTime VigenciaFinal { get; set; }

        public List<string> Validate()
        {
            // Each required ChaveValor is checked only for null, and all messages are gathered
            // before returning. Profissao and the DateTime fields are not checked, and an empty
            // list means the record is valid.
            List<string> retorno = new List<string>();

            if (this.GaragemResidencia is null)
            {
                retorno.Add("A opção garagem na residência é obrigatória.");
            }

            if (this.GaragemTrabalho is null)
            {
                retorno.Add("A opção garagem no trabalho é obrigatória.");
            }

            if (this.GaragemEstudo is null)
            {
                retorno.Add("A opção garagem no local de estudo é obrigatória.");
            }

            if (this.TipoUso is null)
            {
                retorno.Add("Tipo de uso é obrigatório.");
            }

            if (this.UsadoResidentes is null)
            {
                retorno.Add("É obrigatório dizer se reside com menores de 26 anos..");
            }

            if (this.FaixaEtariaDependentes is null)
            {
                retorno.Add("A faixa etária dos dependentes é obrigatória.");
            }

            if (this.QuantidadeVeiculosResidencia is null)
            {
                retorno.Add("A quantidade de veículos é obrigatória.");
            }

            if (this.TipoResidencia is null)
            {
                retorno.Add("Tipo de Residência é obrigatório.");
            }

            if (this.KmMensal is null)
            {
                retorno.Add("KM mensal é obrigatório.");
            }

            if (this.DistanciaAteTrabalho is null)
            {
                retorno.Add("A distância até o trabalho é obrigatória.");
            }

            if (this.PCD is null)
            {
                retorno.Add("PCD é obrigatório.");
            }

            if (this.IsencaoFiscal is null)
            {
                retorno.Add("Isenção fiscal é obrigatório.");
            }

            if (this.TipoSeguro is null)
            {
                retorno.Add("Tipo de seguro é obrigatório.");
            }

            if (this.UsadoEstudo is null)
            {
                retorno.Add("A opção usado para o estudo é obrigatória.");
            }

            if (this.UsadoTrabalho is null)
            {
                retorno.Add("A opção usado para o trabalho é obrigatória.");
            }

            if (this.PeriodoDeUso is null)
            {
                retorno.Add("Período de uso é obrigatório.");
            }

            if (this.AssociadoMotoClube is null)
            {
                retorno.Add("A opção associado à moto clube é obrigatória.");
            }

            if (this.PerfilId == 0)
            {
                retorno.Add("Perfil ID é obrigatório.");
            }

            if (Guid.Equals(Guid.Empty, this.Chave))
            {
                retorno.Add("Chave é obrigatória.");
            }

            // The comparison is lifted over short?, so a null SinistrosAnoAnterior gives false and
            // passes. Only an explicit negative count is reported.
            if (this.SinistrosAnoAnterior < 0)
            {
                retorno.Add("Opção inválida para quantidade de sinistros no ano anterior.");
            }

            return retorno;
        }

        /// <summary>
        /// Copies the renewal schedule's DataFimVigencia into VigenciaInicial and sets
        /// VigenciaFinal one year after it. A null schedule leaves both dates unchanged.
        /// </summary>
        public void AtualizaDadosRenovacao(AgendamentoRenovacao agendamentoRenovacao)
        {
            if (agendamentoRenovacao is not null)
            {
                VigenciaInicial = agendamentoRenovacao.DataFimVigencia;
                // AddYears keeps the month and day, except that 29 February moves to 28 February
                // in a non-leap target year.
                VigenciaFinal = agendamentoRenovacao.DataFimVigencia.AddYears(1); ;
            }
        }

        //Variável criada para buscar nas Views
        public bool EhRenovacao { get { return this.TipoSeguro?.Key == "1"; } }
    }
}
