using PerfilApi.Domain.Entities;

namespace SeguroApp.DataStore
{
    /// <summary>
    /// Local store for CupomDesconto records, with nothing added to BaseDB.
    /// </summary>
    public class CupomDescontoBD : BaseDB<CupomDesconto>
    {
    }
}
