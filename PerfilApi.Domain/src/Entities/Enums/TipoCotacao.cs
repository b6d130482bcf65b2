/*
 * Quote kinds numbered one to nine; reduced-deductible variants sit next to their base kind, such
 * as two after one and seven after six.
 */
namespace PerfilApi.Domain.Entities.Enums
{
    public enum TipoCotacao
    {
        CotacaoPadrao = 1,
        CotacaoPadraoFranquiaReduzida = 2,
        CotacaoVeiculoAdicional = 3,
        CotacaoVeiculoAdicionalReduzida = 4,
        CotacaoCustomizada = 5,
        OfertaRelampago = 6,
        OfertaRelampagoFranquiaReduzida = 7,
        CotacaoPadraoRecalculo = 8,
        CotacaoCustomizadaCorretor = 9
    }
}
