/*
 * Card brands stored as a byte, numbered one to three.
 */
namespace PerfilApi.Domain.Entities.Enums
{
    public enum TipoCartao : byte
    {
        Master = 1,
        Visa = 2,
        Elo = 3
    }
}
