/*
 * Byte-backed insurance kind; Novo is zero, so an unset value reads Novo.
 */
namespace PerfilApi.Domain.Entities.Enums
{
    public enum TipoSeguro : byte
    {
        Novo = 0,
        Renovacao = 1
    }
}
