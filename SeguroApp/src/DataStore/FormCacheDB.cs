using SeguroApp.DataStore.Interfaces;
using SeguroApp.Models;

namespace SeguroApp.DataStore
{
    /// <summary>
    /// Local store for the form position, kept under the profile id.
    /// </summary>
    public class FormCacheDB : BaseDB<FormCache>, IFormCacheDB
    {
        public FormCache GetById(long id)
        {
            // Returns null when the id is absent.
            return App.LiteDB.GetCollection<FormCache>().FindById(id);
        }

        public void Update(FormCache cached)
        {
            App.LiteDB.GetCollection<FormCache>().Update(cached);
        }
    }
}
