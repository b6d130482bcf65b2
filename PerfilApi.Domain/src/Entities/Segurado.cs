/*
 * Segurado holds the insured's identity, birth date, gender, marital status, contact details and
 * contact-channel consents for one profile, identified by PerfilId and Chave. Validate reports
 * missing required data as a list of Portuguese messages instead of throwing. Callers decide what
 * to do with a non-empty list.
 */
using PerfilApi.Domain.Model;
using System;
using System.Collections.Generic;

namespace PerfilApi.Domain.Entities
{
    /// <summary>
    /// Informações do Segurado como:
    /// Data de Nascimento, Genero, Estado Civil e contato 
    /// </summary>
    public class Segurado
    {

        public string CpfCnpj { get; set; }

        public string Nome { get; set; }

        public string CepResidencia { get; set; }

        public DateTime DataNascimento { get; set; }

        public bool IsCnpj { get; set; }

        public string Email { get; set; }

        public string Celular { get; set; }

        public bool CondutorPrincipalEhOutraPessoa { get; set; }

        public ChaveValor Genero { get; set; }

        public ChaveValor EstadoCivil { get; set; }

        public short IdadePrimeiraHabilitacao { get; set; }

        public long PerfilId { get; set; }

        public Guid Chave { get; set; }

        public DateTime DataPreenchimento { get; set; }

        public Status Status { get; set; }

        public bool MigradoAzure { get; set; }

        /// <summary>
        /// Parâmetros Para Autorizações de forma de contato
        /// </summary>
        public bool ContatarViaWhatsApp { get; set; }

        public bool ContatarViaEmail { get; set; }

        public bool ContatarViaSms { get; set; }
      
        public bool ContatarViaLigacaoQualquerHorario { get; set; }

        public bool ContatarViaLigacaoHorarioAgendado { get; set; }

        public string HorarioAgendado { get; set; }

        public int? MauticId { get; set; }

        /// <summary>
        /// Valida dos dados fornecido no primeiro passo do FluxoPlano
        /// </summary>
        public List<string> Validate()
        {
            // Collects every failing check rather than stopping at the first. An empty list means
            // the record passed. DataNascimento, IsCnpj and the contact-consent flags are not
            // checked here.
            List<string> retorno = new List<string>();

            if (string.IsNullOrEmpty(this.CpfCnpj))
            {
                retorno.Add("CPF/CNPJ é obrigatório.");
            }

            if (string.IsNullOrEmpty(this.Nome))
            {
                retorno.Add("Nome é obrigatório.");
            }

            if (string.IsNullOrEmpty(this.CepResidencia))
            {
                retorno.Add("CEP de residência é obrigatório.");
            }

            if (string.IsNullOrEmpty(this.Email))
            {
                retorno.Add("E-mail é obrigatório.");
            }

            if (string.IsNullOrEmpty(this.Celular))
            {
                retorno.Add("Celular é obrigatório.");
            }

            // Genero and EstadoCivil are checked only for null; an empty Key or Value inside them
            // still passes.
            if (this.Genero is null)
            {
                retorno.Add("Gênero é obrigatório.");
            }

            if (this.EstadoCivil is null)
            {
                retorno.Add("Estado civil é obrigatório.");
            }

            // A zero PerfilId or an empty Guid in Chave counts as missing, since neither field can
            // be null.
            if (this.PerfilId == 0)
            {
                retorno.Add("Perfil ID é obrigatório.");
            }

            if (Guid.Equals(Guid.Empty, this.Chave))
            {
                retorno.Add("Chave é obrigatória.");
            }

            return retorno;
        }
    }
}
