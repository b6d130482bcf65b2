/*
 * Holds what is captured when a quote is bought: the chosen quote's coverage texts and price,
 * payment details, vehicle and document data, the proposal and financial figures. The Get methods
 * turn free-text fields into display labels and only read state, so they can be called in any
 * order. Every Get method returns "Não Identificado" when its field is null or empty. Validate
 * collects one message per missing required field, and an empty list means every check passed.
 */
using PerfilApi.Domain.Entities.Enums;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

namespace PerfilApi.Domain.Entities
{
    public class DadosCompra
    {
        public long PerfilId { get; set; }
        public Guid Chave { get; set; }

        public string IdCotacao { get; set; }
        public string Seguradora { get; set; }
        public string Assistencia { get; set; }
        public string Franquia { get; set; }
        public string CarroReserva { get; set; }
        public string Cobertura { get; set; }
        public string DanosCorporais { get; set; }
        public string DanosMateriais { get; set; }
        public string DanosMorais { get; set; }
        public string Vidros { get; set; }
        public string Preco { get; set; }

        public string FormaPagamento { get; set; }
        public int FormaPagamentoId { get; set; }
        public int Parcela { get; set; }
        public string NomeCartao { get; set; }
        public string NumeroCartao { get; set; }
        public string ValidadeCartao { get; set; }
        public string NomeBanco { get; set; }
        public string Agencia { get; set; }
        public string ContaCorrente { get; set; }
        public string DigitoContaCorrente { get; set; }
        public Nullable<int> DiaVencimento { get; set; }
        public string CEP { get; set; }
        public string NumeroEndereco { get; set; }
        public TipoCartao? TipoCartao { get; set; }

        public DateTime DataCompra { get; set; }
        public DateTime DataAtualizacao { get; set; }

        public string Profissao { get; set; }
        public string Placa { get; set; }
        public string Chassi { get; set; }
        public string Renavam { get; set; }
        public string UrlDocumentoVeiculo { get; set; }
        public string UrlProposta { get; set; }

        public string TipoDocumento { get; set; }
        public string Documento { get; set; }
        public string OrgaoExpedidor { get; set; }
        public string Nome { get; set; }
        public string DataExpedicao { get; set; }
        public string UrlHabilitacao { get; set; }

        public string NumeroProposta { get; set; }
        public string Observacao { get; set; }

        public double? Premio { get; set; }
        public double? Comissao { get; set; }

        public bool Excluido { get; set; }

        /// <summary>
        /// Credit is tested before debit, so text containing both words maps to credit. Any other
        /// non-empty text, with neither word, is reported as "Boleto". Both tests compare the
        /// upper-cased text after RemoveDiacritics.
        /// </summary>
        public string GetFormaPagamento()
        {
            if (string.IsNullOrEmpty(FormaPagamento))
            {
                return "Não Identificado";
            }

            if(FormaPagamento.RemoveDiacritics().ToUpper().Contains("CREDITO"))
            {
                return "Cartão de Crédito";
            }

            if (FormaPagamento.RemoveDiacritics().ToUpper().Contains("DEBITO"))
            {
                return "Débito em Conta";
            }

            return "Boleto";
        }

        /// <summary>
        /// Tests run in order and the first match wins. Text containing "assisten" and "km" is
        /// labeled basic before the completa and sem limite km tests are reached, so "Assistencia
        /// 24h sem limite km" yields "Assistência Básica".
        /// </summary>
        public string GetTipoAssistencia()
        {
            if (Assistencia == null)
            {
                return "Não Identificado";
            }
            
            // This test uses the accented phrase on the raw lower-cased text, so an unaccented
            // "sem assistencia" is not caught here.
            if (Assistencia.ToLower().Contains("sem assistência"))
            {
                return "Sem Assistência";
            }

            if(Assistencia.RemoveDiacritics().ToLower().Contains("assisten") && Assistencia.ToLower().Contains("km"))
            {
                return "Assistência Básica";
            }

            if(Assistencia.ToLower().Contains("completa") || Assistencia.ToLower().Contains("sem limite km"))
            {
                return "Assistência Completa";
            }

            if(Assistencia.ToLower().Contains("gratuita") || Assistencia.ToLower().Contains("referenciada gratuita"))
            {
                return "Assistência Gratuita";
            }
            
            return "Não Identificado";
        }

        /// <summary>
        /// Day counts are tested before "não", so text holding both yields the day count. Only the
        /// three listed periods are recognized, so "10 dias" gives "Não Identificado".
        /// </summary>
        public string GetCarroReserva()
        {
            if(CarroReserva == null)
            {
                return "Não Identificado";
            }

            if(CarroReserva.ToLower().Contains("7 dias"))
            {
                return "7 dias";
            }

            if(CarroReserva.ToLower().Contains("15 dias"))
            {
                return "15 dias";
            }

            if(CarroReserva.ToLower().Contains("30 dias"))
            {
                return "30 dias";
            }
            
            if(CarroReserva.ToLower().Contains("não"))
            {
                return "Não";
            }

            return "Não Identificado";
        }

        public string GetCobertura()
        {
            if (string.IsNullOrEmpty(this.Cobertura))
            { 
                return "Não Identificado";
            }

            return this.Cobertura;
        }

        public string GetTipoDocumento()
        {
            if(string.IsNullOrEmpty(TipoDocumento))
            {
                return "Não Identificado";
            }

            return TipoDocumento;
        }

        /// <summary>
        /// Returns the enum member name of TipoCartao.
        /// </summary>
        public string GetTipoCartao()
        {
            if(!TipoCartao.HasValue)
            {
                return "Não Identificado";
            }

            return TipoCartao.ToString();

        }

        /// <summary>
        /// Like GetCobertura and GetTipoDocumento, the Danos getters pass the raw text through and
        /// substitute a value only for null or empty.
        /// </summary>
        public string GetDanosCorporais()
        {
            if(string.IsNullOrEmpty(DanosCorporais))
            {
                return "Não Identificado";
            }

            return DanosCorporais;
        }

        public string GetDanosMateriais()
        {
            if(string.IsNullOrEmpty(DanosMateriais))
            {
                return "Não Identificado";
            }

            return DanosMateriais;
        }

        public string GetDanosMorais()
        {
            if(string.IsNullOrEmpty(DanosMorais))
            {
                return "Não Identificado";
            }

            return this.DanosMorais;
        }

        /// <summary>
        /// Gives only the franchise category, while GetFranquia gives the amount. "normal" is
        /// tested first, so text containing both "normal" and "reduzida" reports "Normal".
        /// </summary>
        public string GetTipoFranquia()
        {
            if(string.IsNullOrEmpty(Franquia))
            {
                return "Não Identificado";
            }

            if(Franquia.ToLower().Contains("normal"))
            {
                return "Normal";
            }

            if(Franquia.ToLower().Contains("reduzida"))
            {
                return "Reduzida";
            }
            
            if(Franquia.ToLower().Contains("sem franquia"))
            {
                return "Sem Franquia";
            }

            return "Não Identificado";
        }
        
        /// <summary>
        /// Any text containing "sem" counts as no franchise before amounts are looked at. Text with
        /// neither "sem", "normal" nor "reduzida" gives "Não Identificado".
        /// </summary>
        public string GetFranquia()
        {
            if(this.Franquia != null)
            {
                string franquiaTemp = this.Franquia.ToLower();
                if (franquiaTemp.Contains("sem"))
                {
                    return "Sem Franquia";
                }
                else if (franquiaTemp.Contains("normal") || franquiaTemp.Contains("reduzida"))
                {
                    // The first run of digits, commas and dots is parsed with the current culture
                    // and formatted as currency. Under pt-BR, "Reduzida R$ 2.500,00" matches
                    // "2.500,00", parses to 2500 and returns "R$ 2.500,00". Without digits the
                    // match is empty and parsing fails.
                    if (double.TryParse(Regex.Match(this.Franquia, "[0-9,.]+").Value, out double resultado))
                    {
                        return resultado.ToString("C");
                    }
                    
                    return "Não Identificado";
                }

                return "Não Identificado";
            }

            return "Não Identificado";
        }

        /// <summary>
        /// Rebuilds a "R$ " price from the first three space-separated words left after currency
        /// symbols are removed. Words that are not made only of digits, commas and dots are
        /// skipped. If no word qualifies, just "R$ " is returned.
        /// </summary>
        public string GetValorSeguro()
        {
            if(string.IsNullOrEmpty(Preco))
            {
                return "Não Identificado";
            }

            string valorSeguro = "R$ ";
            
            // Example: "R$ 1.234,56" splits into "" and "1.234,56", and the second word is
            // complete, giving "R$ 1.234,56". "R$ 990 00" splits into "", "990" and "00", which
            // build "R$ 990" and then ",00", giving "R$ 990,00".
            string[] vlrs = Preco.Replace("R$", string.Empty).Replace("$", string.Empty).Split(' ');
            
            for (int i = 0; i < vlrs.Length; i++)
            {
                if (!string.IsNullOrEmpty(vlrs[i]))
                {
                    // Não precisamos saber mais do que o valor de 2 palavras
                    if (i >= 3)
                    {
                        break;
                    }

                    if (vlrs[i].Replace(",",string.Empty).Replace(".", string.Empty).All(char.IsNumber))
                    {
                        // Valor deve ser completo ex.: R$ 990,00
                        if (IsCompletedPrice(vlrs[i]))
                        {
                            valorSeguro += vlrs[i];
                            break;
                        }

                        // Commas are dropped and whitespace trimmed. Dots are kept, except in the
                        // word at index 2, which becomes the cents after a comma.
                        var valor = vlrs[i].Replace(",", string.Empty).TrimStart().TrimEnd();

                        if (i == 2)
                        {
                            valorSeguro += "," + valor.Replace(".", string.Empty);
                        }
                        else
                        {
                            valorSeguro += valor;
                        }
                    }
                }
            }

            return valorSeguro;
        }

        /// <summary>
        /// True when the word has a comma and exactly two characters follow the first comma:
        /// "990,00" passes, while "990,0", "990" and "1,234,56" do not.
        /// </summary>
        private bool IsCompletedPrice(string word) => 
            word.Contains(',') && word.Trim()?.Split(',')[1]?.Length == 2;

        public string GetVidros()
        {
            if(string.IsNullOrEmpty(Vidros))
            {
                return "Não Identificado";
            }

            string vidroTemp = this.Vidros.ToLower();

            // Text containing either literal maps to "Não". Every other non-empty text counts as
            // "Sim".
            if(vidroTemp.Contains("não") || vidroTemp.Contains("nÃ£o".ToLower()))
            {
                return "Não";
            }

            return "Sim";
        }

        /// <summary>
        /// Only identity, quote id, insurer and payment method are checked, not card, bank or
        /// document fields. A PerfilId of zero or less, an empty Guid, or a null or empty string
        /// each adds one message.
        /// </summary>
        public List<string> Validate()
        {
            List<string> messageValidations = new List<string>();
            if (this.PerfilId <= 0)
            {
                messageValidations.Add("O ID do perfil é obrigatório");
            }

            if (Chave == Guid.Empty)
            {
                messageValidations.Add("A chave é obrigatória");
            }

            if (string.IsNullOrEmpty(this.IdCotacao))
            {
                messageValidations.Add("O ID da cotação é obrigatório");
            }

            if (string.IsNullOrEmpty(this.Seguradora))
            {
                messageValidations.Add("A seguradora é obrigatória");
            }

            if (string.IsNullOrEmpty(this.FormaPagamento))
            {
                messageValidations.Add("A forma de pagamento é obrigatória");
            }

            return messageValidations;
        }
    }
}
