/*
 * Holds one message sent or answered by a user, tagged with its conversation type. The record also
 * offers a readable Portuguese label for that type, which can be shown wherever the raw enum name
 * would not be clear.
 */
using PerfilApi.Domain.Entities.Enums;
using System;

namespace PerfilApi.Domain.Entities.BOT
{
    /// <summary>
    /// Classe que representa os dados enviados ou respondidos pelo usuário
    /// </summary>
    public class Conversa
    {
        public string Number { get; set; }

        public DateTime DataEnvio { get; set; }

        public TipoConversa TipoConversa { get; set; }

        public string Mensagem { get; set; }

        /// <summary>
        /// Computed on every read from TipoConversa, so it never falls out of step with the enum
        /// value and nothing is stored. Each listed enum member maps to a fixed Portuguese label;
        /// EnvioResultados, for example, gives "Envio de Resultados".
        /// </summary>
        public string DescricaoTipoConversa
        {
            get
            {
                string descricao;

                switch (this.TipoConversa)
                {
                    case TipoConversa.EnvioResultados:
                        descricao = "Envio de Resultados";
                        break;
                    case TipoConversa.ConfirmarAnoVeiculo:
                        descricao = "Confirmação do Ano do Veículo";
                        break;
                    case TipoConversa.ConfirmarVeiculo:
                        descricao = "Confirmação do Veículo";
                        break;
                    case TipoConversa.FupPosResultados:
                        descricao = "Acompanhamento após Resultados";
                        break;
                    case TipoConversa.VendaPosResultados:
                        descricao = "Venda após Resultados";
                        break;
                    case TipoConversa.DadosCartaoCredito:
                        descricao = "Dados do Cartão de Crédito";
                        break;
                    case TipoConversa.DadosBoleto:
                        descricao = "Dados do Boleto";
                        break;
                    case TipoConversa.DebitoEmConta:
                        descricao = "Débito em Conta";
                        break;
                    case TipoConversa.DadosEndereco:
                        descricao = "Dados do Endereço";
                        break;
                    case TipoConversa.ConhecaBuscadorSeguros:
                        descricao = "Conheça o Buscador de Seguros";
                        break;
                    case TipoConversa.Fup01:
                        descricao = "Acompanhamento 01";
                        break;
                    case TipoConversa.Fup02:
                        descricao = "Acompanhamento 02";
                        break;
                    case TipoConversa.Fup03:
                        descricao = "Acompanhamento 03";
                        break;
                    case TipoConversa.LeadEntrandoEmContatoConsultor:
                        descricao = "Lead Entrando em Contato com o Consultor";
                        break;
                    case TipoConversa.VendaOnLine:
                        descricao = "Venda Online";
                        break;
                    case TipoConversa.EnvioResultadosApp:
                        descricao = "Envio de Resultados via App";
                        break;
                    case TipoConversa.AtendimentoVendaOnLine:
                        descricao = "Atendimento de Venda Online";
                        break;
                    // Any TipoConversa value not listed above gives "Não Identificado" instead of
                    // throwing. That includes a value cast from an unlisted integer. A new enum
                    // member therefore needs its own case here, or it will show as unidentified.
                    default:
                        descricao = "Não Identificado";
                        break;
                }

                return descricao;
            }
        }
    }
}
