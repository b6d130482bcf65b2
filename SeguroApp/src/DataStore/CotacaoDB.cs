using PerfilApi.Domain.Model;

namespace SeguroApp.DataStore
{
    /// <summary>
    /// Local store for Cotacao records, with nothing added to BaseDB.
    /// </summary>
    public class CotacaoDB : BaseDB<Cotacao>
    {
    }
}
