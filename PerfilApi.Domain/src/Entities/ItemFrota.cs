/*
 * Holds one vehicle of a fleet quote: accessory data, main driver details, circulation and
 * overnight location, risk handling, cargo type and vehicle identification. IsValid runs the
 * required-field checks and records one message per missing field in ValidationMessage. The
 * constructor creates that list so the checks can append to it.
 */
using System;
using System.Collections.Generic;

namespace PerfilApi.Domain.Entities
{
    public class ItemFrota
    {
        public ItemFrota()
        {
            ValidationMessage = new List<string>();
        }
        
        //FrotaCondutorPrincipal
        public long PerfilId { get; set; }
        public Guid Chave { get; set; }
        public int IdFrota { get; set; }
        public string PossuiAcessorio { get; set; }
        public string TipoAcessorio { get; set; }
        public string MarcaModelo { get; set; }
        public string ValorAcessorio { get; set; }
        public string Nome { get; set; }
        public DateTime? DataNascimento { get; set; }
        public string CPF { get; set; }
        public string RG { get; set; }
        public string EstadoCivil { get; set; }
        public string OperacaoVeiculo { get; set; }
        public string CEPPernoite { get; set; }
        public string PrincipaisRegioesDeCirculacao { get; set; }
        public string PrincipalPeriodoDeCirculacao { get; set; }
        public string LocalPernoite { get; set; }
        public string GerenciamentoRisco { get; set; }
        public string UrlDocumentoItem { get; set; }
        public string TipoCarga { get; set; }

        //Veiculo
        public string Veiculo { get; set; }
        public int? AnoFabricacao { get; set; }
        public int? AnoModelo { get; set; }
        public string Combustivel { get; set; }
        public string Placa { get; set; }
        public string Chassi { get; set; }

        /// <summary>
        /// Collects the messages from every IsValid read. Nothing in this class clears it, so it
        /// must be emptied before the same item is validated again.
        /// </summary>
        public IList<string>ValidationMessage { get; set; }

        /// <summary>
        /// Each read appends a message for every failing check and returns true only when the list
        /// is empty afterwards. Messages left from an earlier read therefore also make it false.
        /// Example: after a second read of an item missing Nome, the list holds two copies of that
        /// message and the result is still false.
        /// </summary>
        public bool IsValid 
        { 
            get
            {
                if (string.IsNullOrEmpty(PossuiAcessorio))
                {
                    ValidationMessage.Add("Possui acessório deve ser preenchido.");
                }

                // Accessory details are required only when PossuiAcessorio equals "Sim" exactly.
                // "sim" or "SIM" skips these three checks and needs only PossuiAcessorio itself to
                // be non-empty.
                if (PossuiAcessorio == "Sim" && string.IsNullOrEmpty(TipoAcessorio))
                {
                    ValidationMessage.Add("Tipo de acessório deve ser preenchido.");
                }

                if (PossuiAcessorio == "Sim" && string.IsNullOrEmpty(MarcaModelo))
                {
                    ValidationMessage.Add("Marca e Modelo do acessório deve ser preenchido.");
                }

                if (PossuiAcessorio == "Sim" && string.IsNullOrEmpty(ValorAcessorio))
                {
                    ValidationMessage.Add("Valor do acessório deve ser preenchido.");
                }

                if (string.IsNullOrEmpty(Nome))
                {
                    ValidationMessage.Add("Nome do Condutor Principal deve ser preenchido.");
                }

                // A null DataNascimento is not flagged; only a value equal to DateTime.MinValue
                // adds the message.
                if (DataNascimento == DateTime.MinValue)
                {
                    ValidationMessage.Add("Data de Nascimento do Condutor Principal deve ser preenchida.");
                }

                if (string.IsNullOrEmpty(CPF))
                {
                    ValidationMessage.Add("CPF do Condutor Principal deve ser preenchida.");
                }

                if (string.IsNullOrEmpty(RG))
                {
                    ValidationMessage.Add("RG do Condutor Principal deve ser preenchida.");
                }

                if (string.IsNullOrEmpty(EstadoCivil))
                {
                    ValidationMessage.Add("Estado Civil do Condutor Principal deve ser preenchida.");
                }

                if (string.IsNullOrEmpty(OperacaoVeiculo))
                {
                    ValidationMessage.Add("Operacao do Veiculo deve ser preenchida.");
                }

                if (string.IsNullOrEmpty(CEPPernoite))
                {
                    ValidationMessage.Add("CEP Pernoite deve ser preenchida.");
                }

                if (string.IsNullOrEmpty(PrincipaisRegioesDeCirculacao))
                {
                    ValidationMessage.Add("Principais Regioes De Circulação deve ser preenchida.");
                }

                if (string.IsNullOrEmpty(LocalPernoite))
                {
                    ValidationMessage.Add("Local Pernoite deve ser preenchida.");
                }

                if (string.IsNullOrEmpty(GerenciamentoRisco))
                {
                    ValidationMessage.Add("Gerenciamento de Risco deve ser preenchida.");
                }

                if (string.IsNullOrEmpty(TipoCarga))
                {
                    ValidationMessage.Add("Tipo de Carga deve ser preenchida.");
                }

                // Vehicle fields, IdFrota, PrincipalPeriodoDeCirculacao and UrlDocumentoItem are
                // not checked, so they never affect the result.
                return ValidationMessage.Count == 0;
            }
        }
    }
}
