/*
 * Kinds of quote processing with explicit values 1 to 9; a default-initialized field holds 0,
 * matching no named member.
 */
namespace PerfilApi.Domain.Model.Requests
{
    public enum TipoProcessamentoCotacao
    {
        ProcessamentoInicial = 1,
        ProcessarCalculosAdicionais = 2,
        ProcessamentoRecalculo = 3,
        ClonarPerfil = 4,
        ProcessarCoberturaCustomizada = 5,
        ProcessarRenovacaoBuscador = 6,
        ProcessarOfertaRelampago = 7,
        ProcessarCoberturaCustomizadaCorretor = 8,
        ProcessarRecalculos = 9
    }
}
