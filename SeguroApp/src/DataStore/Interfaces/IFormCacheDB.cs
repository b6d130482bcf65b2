/*
 * Store for FormCache records that adds lookup by numeric id and an update of a cached record.
 */
using SeguroApp.Models;

namespace SeguroApp.DataStore.Interfaces
{
    public interface IFormCacheDB : IDataStore<FormCache>
    {
        FormCache GetById(long id);
        void Update(FormCache cached);
    }
}
