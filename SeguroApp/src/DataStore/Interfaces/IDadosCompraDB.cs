using PerfilApi.Domain.Entities;

namespace SeguroApp.DataStore.Interfaces
{
    /// <summary>
    /// Purchase details saved on the device at checkout.
    /// </summary>
    public interface IDadosCompraDB : IDataStore<DadosCompra>
    {
    }
}
