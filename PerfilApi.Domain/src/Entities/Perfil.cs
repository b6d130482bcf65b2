/*
 * Root of a quote profile. It holds its identity (Id and Chave), the vehicle, insured person,
 * policy, driver, renewal, truck, custom coverage, purchase data and coupon, plus status and
 * lead-quality data. Computed properties derive the renewal, payment-option, test and WhatsApp
 * values from that state. ClonarParaRenovacao deep-copies the profile into a renewal in Cotando
 * status. AtualizaChaves pushes a new Id and Chave down to every attached child.
 */
using Newtonsoft.Json;
using PerfilApi.Domain.Entities.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PerfilApi.Domain.Entities
{
    public class Perfil
    {
        public long Id { get; set; }        
        public Guid Chave { get; set; }
        public string PushToken { get; set; }
        public string PlayerId { get; set; }
        public TipoVeiculo TipoVeiculo { get; set; }
        public DateTime DataInicioPreenchimento { get; set; }

        public DateTime? DataInicioVigencia { get; set; }
        public DateTime? DataFimVigencia { get; set; }
        public DateTime? DataRecalculo { get; set; }
        public DateTime? DataAgendamentoRenovacao { get; set; }
        public VeiculoSegurado VeiculoSegurado { get; set; }
        public Segurado Segurado { get; set; }
        public Seguro Seguro { get; set; }
        public CondutorPrincipal CondutorPrincipal { get; set; }
        public SeguroRenovacao SeguroRenovacao { get; set; }
        public AgendamentoRenovacao AgendamentoRenovacao { get; set; }
        public Caminhao Caminhao { get; set; }
        public Cobertura CoberturaCustomizada { get; set; }

        public DadosCompra DadosCompra { get; set; }

        public bool CotacaoExpirada { get; set; }
        public bool PossuiCotacoes { get; set; }

        public Status Status { get; set; }
        public QualidadeLead? QualidadeLead { get; set; }

        public DateTime? DataValidadeCalculo { get; set; }

        public DateTime? DataModificacao { get; set; }
        public int? UserId { get; set; }
        public string Observacao { get; set; }
        public TipoPlataforma TipoPlataforma { get; set; }
        public bool IsTeste { get; set; }
        public bool EhCoberturaCustomizada => CoberturaCustomizada != null;
        public PerfilCupomDesconto CupomDesconto { get; set; }
        public int? WorkItemId { get; set; }
        public string Tags { get; set; }
        public bool Clonar { get; set; }
        public bool TelefoneInvalido { get; set; }
        public bool Recalcular { get; set; }
        public long? IdOrigem { get; set; }
        public Guid? ChaveOrigem { get; set; }

        public bool RenovacaoBuscador { get; set; }

        /// <summary>
        /// True only when a renewal record exists with a prior end date other than
        /// DateTime.MinValue and a SeguradoraId, and Seguro.TipoSeguro has Key "1". A null Seguro
        /// or TipoSeguro makes it false.
        /// </summary>
        public bool EhRenovacao
        {
            get
            {
                return this.SeguroRenovacao != null && 
                    this.SeguroRenovacao.VigenciaFinalAnterior != DateTime.MinValue && this.SeguroRenovacao.SeguradoraId != null
                    && this.Seguro?.TipoSeguro?.Key == "1";
            }
        }

        /// <summary>
        /// Only the Ouro and Prata lead qualities enable this, and a missing quality gives false.
        /// LiberaOfertaBuscador applies the same rule.
        /// </summary>
        public bool LiberaBoleto
        {
            get
            {
                if (!this.QualidadeLead.HasValue)
                {
                    return false;
                }

                return this.QualidadeLead.Value == Entities.Enums.QualidadeLead.Ouro ||
                    this.QualidadeLead.Value == Entities.Enums.QualidadeLead.Prata;
            }
        }

        public bool LiberaOfertaBuscador
        {
            get
            {
                if (!QualidadeLead.HasValue)
                {
                    return false;
                }

                return this.QualidadeLead.Value == Entities.Enums.QualidadeLead.Ouro ||
                    this.QualidadeLead.Value == Entities.Enums.QualidadeLead.Prata;
            }
        }

        private readonly string[] emailsTeste = { "tthgggsns@b", "teste.um@example.com", "teste.dois@example.com",
        "teste.tres@example.com", "teste.quatro@corretora.example" };

        /// <summary>
        /// False when there is no Segurado. Otherwise it is true when the insured's e-mail matches
        /// a listed entry, ignoring case. This is separate from the stored IsTeste flag.
        /// </summary>
        public bool EhTeste
        {
            get
            {
                return this.Segurado != null && this.emailsTeste.Contains(this.Segurado.Email, StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Prefixes "55" and removes only parentheses and hyphens: "(11)98765-4321" gives
        /// "5511987654321", while spaces stay in place. With no Segurado or Celular, the result is
        /// just "55".
        /// </summary>
        public string WhatsAppFormatedNumber
        {
            get
            {
                 return $"55{this.Segurado?.Celular?.Replace("(", string.Empty).Replace(")", string.Empty).Replace("-", string.Empty)}";
            }
        }

        public int? LeadId { get; set; }

        /// <summary>
        /// Reads both vigência dates through Value, so it throws InvalidOperationException when
        /// either is null. Otherwise it returns an empty list.
        /// </summary>
        public List<string> Validate()
        {
            List<string> messageValidations = new List<string>();

            var inicio = this.DataInicioVigencia.Value;
            var fim = this.DataFimVigencia.Value;

            return messageValidations;
        }

        /// <summary>
        /// A Newtonsoft JSON round trip copies the public state into new objects, so editing the
        /// copy leaves this profile alone. The copy and its children keep this profile's Id and
        /// Chave, and only IdOrigem and ChaveOrigem point back to the source.
        /// </summary>
        public Perfil ClonarParaRenovacao()
        {
            var perfil = JsonConvert.DeserializeObject<Perfil>(JsonConvert.SerializeObject(this));
            perfil.IdOrigem = Id;
            perfil.ChaveOrigem = Chave;
            // The scheduling time is local time, while the vehicle fill-in date below is UTC.
            perfil.DataAgendamentoRenovacao = DateTime.Now;
            perfil.Status = Status.Cotando;
            perfil.RenovacaoBuscador = true;

            // The vehicle data is updated only when the whole chain down to Fabricante exists, and
            // the manufacturer's vehicle type is aligned with the profile's TipoVeiculo.
            if (perfil.VeiculoSegurado != null && perfil.VeiculoSegurado.Veiculo != null && perfil.VeiculoSegurado.Veiculo.Fabricante != null)
            {
                perfil.VeiculoSegurado.Veiculo.Fabricante.TipoVeiculo = perfil.TipoVeiculo;
                perfil.VeiculoSegurado.DataPreenchimento = DateTime.UtcNow;
            }

            return perfil;
        }

        /// <summary>
        /// Assigns the new identity to the profile and copies it into each non-null child, so every
        /// attached part carries the same PerfilId and Chave as the root. Null children are
        /// skipped.
        /// </summary>
        public void AtualizaChaves(long id, Guid chave)
        {
            this.Id = id;
            this.Chave = chave;

            if (this.VeiculoSegurado != null)
            {
                this.VeiculoSegurado.PerfilId = id;
                this.VeiculoSegurado.Chave = chave;
            }

            if (this.Segurado != null)
            {
                this.Segurado.PerfilId = id;
                this.Segurado.Chave = chave;
            }

            if (this.Seguro != null)
            {
                this.Seguro.PerfilId = id;
                this.Seguro.Chave = chave;
            }

            if (this.CondutorPrincipal != null)
            {
                this.CondutorPrincipal.PerfilId = id;
                this.CondutorPrincipal.Chave = chave;
            }

            if (this.SeguroRenovacao != null)
            {
                this.SeguroRenovacao.PerfilId = id;
                this.SeguroRenovacao.Chave = chave;
            }

            if (this.AgendamentoRenovacao != null)
            {
                this.AgendamentoRenovacao.PerfilId = id;
                this.AgendamentoRenovacao.Chave = chave;
            }

            if (this.Caminhao != null)
            {
                this.Caminhao.PerfilId = id;
                this.Caminhao.Chave = chave;
            }

            if (this.CoberturaCustomizada != null)
            {
                this.CoberturaCustomizada.PerfilId = id;
                this.CoberturaCustomizada.Chave = chave;
            }

            if (this.DadosCompra != null)
            {
                this.DadosCompra.PerfilId = id;
                this.DadosCompra.Chave = chave;
            }

            if (this.CupomDesconto != null)
            {
                this.CupomDesconto.PerfilId = id;
                this.CupomDesconto.Chave = chave;
            }
        }
    }
}
