/*
 * Plan levels numbered from Basico one to Completo three.
 */
namespace PerfilApi.Domain.Entities.Enums
{
    public enum TipoPlano
    {
        Basico = 1,
        Intermediario = 2,
        Completo = 3
    }
}
