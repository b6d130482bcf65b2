namespace SeguroApp.Models
{
    public enum TipoAjuda
    {
        AtendimentoOnLine, 
        FaleConosco,
        TermosDeUso,
        PoliticaDePrivacidade
    }

    /// <summary>
    /// Explicit values start at 1, so the default 0 matches no member.
    /// </summary>
    public enum MenuItemType
    {
        MinhasCotacoes = 1,
        About = 2,
        Whats = 3,
        FaleConosco = 4,
        Erros = 5
    }

    /// <summary>
    /// Products or services the app offers.
    /// </summary>
    public enum ProdutoServicoEnum
    {
        CotacaoAuto,
        CotacaoMoto,
        CotacaoCaminhao,
        TabelaFipe,
        Teste
    }

    /// <summary>
    /// Payment methods, numbered as the keys of Cotacao.FormasPagamentoPadrao and the checkout's
    /// payment keys ("1" credit card ... "4" Porto card).
    /// </summary>
    public enum FormaPagamentoEnum
    {
        Credito = 1,
        Boleto = 2,
        Debito = 3,
        PortoBank = 4
    }

    /// <summary>
    /// Variants for an A/B test.
    /// </summary>
    public enum TesteAB
    {
        VersionA,
        VersionB
    }


}
