/*
 * Lookup of a single PerfilChave record by its numeric id.
 */
using PerfilApi.Domain.Model;

namespace SeguroApp.DataStore.Interfaces
{
    public interface IPerfilChave
    {
        PerfilChave GetById(long id);
    }
}
