/*
 * Store for ChaveValor records that adds lookup and deletion by a keyId string on top of the
 * generic operations.
 */
using PerfilApi.Domain.Model;

using System.Collections.Generic;

namespace SeguroApp.DataStore.Interfaces
{
    public interface IChaveValorDB : IDataStore<ChaveValor>
    {
        IEnumerable<ChaveValor> GetByKeyId(string keyId);
        void DeleteByKeyId(string keyId);
    }
}
