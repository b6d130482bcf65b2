/*
 * Email template codes; five is skipped before EnvioResultados, and the three follow-ups take
 * eight to ten.
 */
namespace PerfilApi.Domain.Entities.Enums
{
    public enum TemplateEmail
    {
        AutenticacaoEmail = 1,
        PedidoCotacaoNotificacaoCorretor = 2,
        BemVindoBuscadorSeguros = 3,
        EmailMarketing = 4,
        EnvioResultados = 6,
        VeiculoInvalido = 7,
        FUP01 = 8,
        FUP02 = 9,
        FUP03 = 10
    }
}
