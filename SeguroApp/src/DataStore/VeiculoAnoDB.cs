using PerfilApi.Domain.Entities;

namespace SeguroApp.DataStore
{
    /// <summary>
    /// Local store for VeiculoAno records, with nothing added to BaseDB.
    /// </summary>
    public class VeiculoAnoDB : BaseDB<VeiculoAno>
    {
    }
}
