/*
 * Holds one multi-insurer calculation request: the coverage choices sent to insurers, status flags
 * and dates, and a preset table of day options. OrdemCalculo turns the Tipo code into a processing
 * rank, and ClonarRecalculo builds the follow-up request used for a recalculation from the current
 * instance's state.
 */
using PerfilApi.Domain.Entities.Enums;
using System;
using System.Collections.Generic;

namespace PerfilApi.Domain.Entities
{
    /// <summary>
    /// Multi-insurer calculation request. A recalculation is a new instance that points to its
    /// parent through ChavePaiRecalculo.
    /// </summary>
    public class Multicalculo
    {
        public Multicalculo()
        {
            // Keys are day counts and values are their display labels, so 365 shows as "1 Ano".
            // The table is built here, so a replaced OpcoesDias is not carried into a clone;
            // ClonarRecalculo gets this default table again.
            OpcoesDias = new Dictionary<int, string>
            {
                { 7, "7 Dias" },
                { 30, "30 Dias" },
                { 60, "60 Dias" },
                { 90, "90 Dias" },
                { 365, "1 Ano" }
            };
        }

        public Guid ChaveCotacao { get; set; }
        /// <summary>
        /// Null for a first calculation; ClonarRecalculo sets it to the source's ChaveCotacao.
        /// </summary>
        public Guid? ChavePaiRecalculo { get; set; }
        public int Tipo { get; set; }
        public string Nome { get; set; }
        public string Observacao { get; set; }
        public string CorretorSolicitante { get; set; }
        public int WorkItemId { get; set; }
        public bool Calculado { get; set; }
        public bool SolicitadoRecalculo { get; set; }
        public bool Erro { get; set; }
        public string ErroRecalculo { get; set; }
        public DateTime DataSolicitacao { get; set; }
        public DateTime? DataSolicitacaoRecalculo { get; set; }
        public DateTime? DataTermino { get; set; }

        public Guid Chave { get; set; }
        public long Id { get; set; }
        public Guid IdPesquisaCotacao { get; set; }
        /// <summary>
        /// Processing order by Tipo: CotacaoPadrao first, then CotacaoCustomizada, then
        /// CotacaoPadraoFranquiaReduzida, and every other type last.
        /// </summary>
        public int OrdemCalculo
        {
            get
            {
                // Tipo is stored as an int, so each check casts the enum member to compare; a Tipo
                // equal to CotacaoCustomizada, for example, yields 2.
                if (Tipo == (int)TipoCotacao.CotacaoPadrao)
                    return 1;

                if (Tipo == (int)TipoCotacao.CotacaoCustomizada)
                    return 2;

                if (Tipo == (int)TipoCotacao.CotacaoPadraoFranquiaReduzida)
                    return 3;

                // Any other Tipo, including ints outside the enum, ranks 4, so such requests tie
                // with each other after the three known types.
                return 4;
            }
        }

        public int DanosMorais { get; set; }
        public int DanosMateriais { get; set; }
        public int DanosCorporais { get; set; }
        public int MorteInvalidez { get; set; }
        public string TipoFranquia { get; set; }
        public string Assistencia { get; set; }
        public string CarroReserva { get; set; }
        public string Vidros { get; set; }
        public int KitGas { get; set; }
        public int Blindagem { get; set; }
        public int Comissao { get; set; }
        public string UrlResultado { get; set; }
        public int Dias { get; set; }

        public Dictionary<int, string> OpcoesDias { get; set; }

        /// <summary>
        /// Copies the request for a recalculation. It gets a fresh ChaveCotacao, keeps the old one
        /// as parent, and resets the result fields (Calculado, Erro, DataTermino, UrlResultado).
        /// </summary>
        public Multicalculo ClonarRecalculo()
        {
            // Chave and Id are copied unchanged, so the clone shares them with its source and only
            // ChaveCotacao is new. SolicitadoRecalculo, ErroRecalculo and DataSolicitacaoRecalculo
            // are not set and start at false or null. DataSolicitacao is taken in UTC.
            return new Multicalculo
            {
                ChavePaiRecalculo = ChaveCotacao,
                Tipo = Tipo,
                Nome = Nome,
                Observacao = Observacao,
                CorretorSolicitante = CorretorSolicitante,
                WorkItemId = WorkItemId,
                Calculado = false,
                Erro = false,
                DataSolicitacao = DateTime.UtcNow,
                DataTermino = null,
                Chave = Chave,
                Id = Id,
                IdPesquisaCotacao = IdPesquisaCotacao,
                DanosMorais = DanosMorais,
                DanosMateriais = DanosMateriais,
                DanosCorporais = DanosCorporais,
                MorteInvalidez = MorteInvalidez,
                TipoFranquia = TipoFranquia,
                Assistencia = Assistencia,
                CarroReserva = CarroReserva,
                Vidros = Vidros,
                KitGas = KitGas,
                Blindagem = Blindagem,
                Comissao = Comissao,
                UrlResultado = null,
                Dias = Dias,
                ChaveCotacao = Guid.NewGuid()
            };
        }
    }
}
