/*
 * PerfilChave store whose GetById scans the inherited item list and returns the first record with
 * that id, or null.
 */
using PerfilApi.Domain.Model;

using SeguroApp.DataStore.Interfaces;

using System.Linq;

namespace SeguroApp.DataStore
{
    public class PerfilChaveDB : BaseDB<PerfilChave>, IPerfilChave
    {
        public PerfilChave GetById(long id)
        {
            return GetItems().Where(x => x.Id == id).FirstOrDefault();
        }
    }
}
