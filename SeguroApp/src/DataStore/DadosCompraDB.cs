using PerfilApi.Domain.Entities;

using SeguroApp.DataStore.Interfaces;

namespace SeguroApp.DataStore
{
    /// <summary>
    /// Local store for DadosCompra records, with nothing added to BaseDB.
    /// </summary>
    public class DadosCompraDB : BaseDB<DadosCompra>, IDadosCompraDB
    {
    }
}
