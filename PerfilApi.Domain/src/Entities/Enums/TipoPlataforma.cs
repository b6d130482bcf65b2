/*
 * Client platforms: web, iOS and Android, numbered one to three.
 */
namespace PerfilApi.Domain.Entities.Enums
{
    public enum TipoPlataforma
    {
        Web = 1,
        IOS = 2,
        Android = 3
    }
}
