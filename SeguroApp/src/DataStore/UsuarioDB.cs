using PerfilApi.Domain.Entities;

namespace SeguroApp.DataStore
{
    /// <summary>
    /// Local store for Usuario records, with nothing added to BaseDB.
    /// </summary>
    public class UsuarioDB : BaseDB<Usuario>
    {
    }
}
