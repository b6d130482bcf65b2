/*
 * Adds queries by KeyId to the ChaveValor store: read or delete every option of one list, with
 * LiteDB filtering the collection instead of scanning it in memory as BaseDB.Find does.
 */
using PerfilApi.Domain.Model;

using SeguroApp.DataStore.Interfaces;

using System.Collections.Generic;

namespace SeguroApp.DataStore
{
    /// <summary>
    /// Local store for key-value settings, grouped by KeyId.
    /// </summary>
    public class ChaveValorDB : BaseDB<ChaveValor>, IChaveValorDB
    {
        public IEnumerable<ChaveValor> GetByKeyId(string keyId)
        {
            return App.LiteDB.GetCollection<ChaveValor>().Find(x => x.KeyId == keyId);
        }

        public void DeleteByKeyId(string keyId)
        {
            App.LiteDB.GetCollection<ChaveValor>().DeleteMany(x => x.KeyId == keyId);
        }
    }
}
