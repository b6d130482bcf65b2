/*
 * Holds one quote tied to a profile: display text for price and coverages, payment options, and
 * one instalment table per payment method. Most amounts are strings, and ValorAhVistaConvertido is
 * the only scalar decimal.
 */
namespace PerfilApi.Domain.Model
{
    using PerfilApi.Domain.Entities.Enums;
    using System;
    using System.Collections.Generic;

    public class Cotacao
    {
        public string Id { get; set; }

        public string Chave { get; set; }

        public long PerfilId { get; set; }

        public string Ordem { get; set; }

        public string Seguradora { get; set; }

        public string Preco { get; set; }

        public string Franquia { get; set; }

        public string Cobertura { get; set; }

        public string DanosMateriais { get; set; }

        public string DanosCorporais { get; set; }

        public string DanosMorais { get; set; }

        public string MorteInvalidez { get; set; }

        public string Vidros { get; set; }
        
        public string CarroReserva { get; set; }
        
        public bool EhCarroReserva { get; set; }

        public string Assistencia { get; set; }

        public bool FranquiaReduzida { get; set; }

        public TipoPlano TipoPlano { get; set; }

        public string LogoSeguradora { get; set; }

        public string IdSeguradora { get; set; }

        public string ImagemEmail { get; set; }

        public string IdReplaceEmail { get; set; }

        public string ValorAVista { get; set; }

        /// <summary>
        /// CotacaoExpirada is a stored flag that is not computed from DataExpiracao, so the two can
        /// disagree unless whoever sets them keeps them in step.
        /// </summary>
        public DateTime DataExpiracao { get; set; }

        public bool CotacaoExpirada { get; set; }

        /// <summary>
        /// There is one flag per payment method, and each pairs with a Parcelas dictionary and a
        /// NumeroParcelaSemJuros count further down.
        /// </summary>
        public bool EhCredito { get; set; }

        public bool EhDebito { get; set; }

        public bool EhBoleto { get; set; }

        public bool EhCartaoPorto { get; set; }

        /// <summary>
        /// This is the decimal counterpart of the string ValorAVista; nothing in this class keeps
        /// the two aligned.
        /// </summary>
        public decimal ValorAhVistaConvertido { get; set; }

        /// <summary>
        /// Marked Obsolete; the per-method NumeroParcelaSemJuros counts at the end of the class sit
        /// beside it.
        /// </summary>
        [Obsolete]
        public int NumeroParcelaComJuros { get; set; }        
        
        public string NomeSeguradora { get; set; }

        public string NomeSeguradoraRelacaoBanco { get; set; }
        
        /// <summary>
        /// Nullable, so a JSON null or a missing value leaves TipoCotacao unset.
        /// </summary>
        public TipoCotacao? TipoCotacao { get; set; }

        public IDictionary<int, string> FormasPagamentoPadrao { get; set; }

        /// <summary>
        /// The four Parcelas dictionaries all map an int key to a decimal, and any of them is null
        /// until assigned.
        /// </summary>
        public IDictionary<int, decimal> ParcelasCartaoDeCredito { get; set; }

        public IDictionary<int, decimal> ParcelasDebito { get; set; }

        public IDictionary<int, decimal> ParcelasCartaoPorto { get; set; }

        public IDictionary<int, decimal> ParcelasBoleto { get; set; }

        /// <summary>
        /// Each count defaults to zero when not set.
        /// </summary>
        public int NumeroParcelaSemJurosDebitoEmConta { get; set; }

        public int NumeroParcelaSemJurosCartaoDeCredito { get; set; }

        public int NumeroParcelaSemJurosBoleto { get; set; }

        public int NumeroParcelaSemJurosCartaoPorto { get; set; }

        public bool EnviarApoliceSeguradoraAtual { get; set; }

        public bool ApoliceEnviada { get; set; }
    }
}
