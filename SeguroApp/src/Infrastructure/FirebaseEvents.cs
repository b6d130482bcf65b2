/*
 * Defines event-name constants, one lowercase snake_case string per user action. They are grouped
 * by stage: home, choosing a quote type, filling the form, automatic quoting and results,
 * customization, online checkout, and the sale itself. The class has no state or behavior, so only
 * the string values matter. Being const, a value is compiled into each caller and changes there
 * only after that caller is rebuilt.
 */
namespace SeguroApp.Infrastructure
{
    public class FirebaseEvents
    {
        public const string ENTROU_NA_HOME = "entrou_na_home";
        public const string CLICOU_CARROS_NA_HOME = "clicou_carros_na_home";
        public const string CLICOU_MOTOS_NA_HOME = "clicou_motos_na_home";
        public const string CLICOU_CAMINHOES_NA_HOME = "clicou_caminhoes_na_home";

        /// <summary>
        /// These constants cover entering the quotes area and choosing which kind of quote to
        /// start.
        /// </summary>
        public const string ENTROU_EM_COTACOES = "entrou_em_cotacoes";
        public const string ESCOLHEU_COTACAO_CARRO = "escolheu_cotacao_carro";
        public const string ESCOLHEU_COTACAO_MOTO = "escolheu_cotacao_moto";
        public const string ESCOLHEU_COTACAO_CAMINHAO = "escolheu_cotacao_caminhao";
        public const string ESCOLHEU_COTACAO_UBER = "escolheu_cotacao_uber";
        public const string ESCOLHEU_COTACAO_TAXI = "escolheu_cotacao_taxi";

        /// <summary>
        /// Form-filling steps follow, from starting the form through each completed section to
        /// finishing it.
        /// </summary>
        public const string INICIOU_PREENCHIMENTO_FORMULARIO = "iniciou_preeenchimento_formulario";
        public const string PREENCHEU_DADOS_VEICULO = "preencheu_dados_veiculo";
        public const string ESCOLHEU_PROFISSAO = "escolheu_profissao";
        public const string ESCOLHEU_GENERO_SEGURADO = "escolheu_genero_segurado";
        public const string PREENCHEU_SEGURADO = "preencheu_segurado";
        public const string PREENCHEU_CONDUTOR_PRINCIPAL = "preencheu_condutor_principal";
        public const string PREENCHEU_DADOS_SEGURO = "preencheu_dados_seguro";
        public const string TERMINOU_FORMULARIO = "terminou_formulario";

        /// <summary>
        /// These mark the automatic quote and the viewing of its results.
        /// </summary>
        public const string COMECOU_COTACAO_AUTOMATICA = "comecou_cotacao_automatica";
        public const string TERMINOU_COTACAO_AUTOMATICA = "terminou_cotacao_automatica";
        public const string VISUALIZOU_RESULTADOS = "visualizou_resultados";
        public const string CLICOU_CUSTOMIZAR = "clicou_customizar";

        public const string VISUALIZOU_RESULTADOS_CUSTOMIZADOS = "visualizou_resultados_customizados";
        public const string INICIOU_CHECKOUT_COMPRA_ONLINE = "iniciou_checkout_compra_online";
        public const string PREENCHEU_DADOS_PAGAMENTO_CHECKOUT = "preencheu_dados_pagamento_checkout";
        /// <summary>
        /// The value ends in _checkout although the constant name does not, so code matching on the
        /// string must use the value.
        /// </summary>
        public const string PREENCHEU_PARCELAS = "preencheu_parcelas_checkout";

        public const string PREENCHEU_ENDERECO_CHECKOUT = "preencheu_endereco_checkout";
        public const string PREENCHEU_DOCUMENTO_CHECKOUT = "preencheu_documento_checkout";
        public const string PREENCHEU_DADOS_VEICULO_CHECKOUT = "preencheu_dados_veiculo_checkout";

        public const string VENDA_ONLINE = "venda_online";
    }
}
