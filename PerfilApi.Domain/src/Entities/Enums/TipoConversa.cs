/*
 * Lists conversation kinds numbered one to eighteen, each carrying a Portuguese Display name that
 * code reading DataAnnotations can show instead of the member name. Zero names no member, so a
 * default value matches none.
 */
using System.ComponentModel.DataAnnotations;

namespace PerfilApi.Domain.Entities.Enums
{
    public enum TipoConversa
    {
        /// <summary>
        /// EnvioResultados is one here but six in TemplateEmail, so matching names don't share
        /// numbers.
        /// </summary>
        [Display(Name = "Envio de Resultados após cotação")]
        EnvioResultados = 1,
        [Display(Name = "Confirmar ano do veículo")]
        ConfirmarAnoVeiculo = 2,
        [Display(Name = "Confirmar veículo")]
        ConfirmarVeiculo = 3,
        [Display(Name = "Acompanhamento após resultados")]
        FupPosResultados = 4,
        [Display(Name = "Venda após resultados")]
        VendaPosResultados = 5,
        /// <summary>
        /// Six to eight cover the three payment routes: card, bank slip and account debit.
        /// </summary>
        [Display(Name = "Dados do cartão de crédito")]
        DadosCartaoCredito = 6,
        [Display(Name = "Dados do boleto")]
        DadosBoleto = 7,
        [Display(Name = "Débito em conta")]
        DebitoEmConta = 8,
        [Display(Name = "Dados do endereço")]
        DadosEndereco = 9,
        [Display(Name = "Conheça o buscador de seguros")]
        ConhecaBuscadorSeguros = 10,
        /// <summary>
        /// Fup01 to Fup03 take eleven to thirteen, while TemplateEmail gives FUP01 to FUP03 eight
        /// to ten, so casting one enum's value into the other gives a different member.
        /// </summary>
        [Display(Name = "Acompanhamento 01")]
        Fup01 = 11,
        [Display(Name = "Acompanhamento 02")]
        Fup02 = 12,
        [Display(Name = "Acompanhamento 03")]
        Fup03 = 13,
        [Display(Name = "Lead entrando em contato com o consultor")]
        LeadEntrandoEmContatoConsultor = 14,
        [Display(Name = "Venda online")]
        VendaOnLine = 15,
        [Display(Name = "Envio de resultados via app")]
        EnvioResultadosApp = 16,
        [Display(Name = "Atendimento de venda online")]
        AtendimentoVendaOnLine = 17,
        [Display(Name = "Envio de resultados com atendimento Consultor")]
        EnvioResultadosComAtendimentoConsultor = 18
    }
}
