using PerfilApi.Domain.Entities;

namespace SeguroApp.DataStore
{
    /// <summary>
    /// Local store for Veiculo records, with nothing added to BaseDB.
    /// </summary>
    public class VeiculoDB : BaseDB<Veiculo>
    {
    }
}
