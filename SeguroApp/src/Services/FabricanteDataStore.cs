/*
 * Binds the generic BaseDB store to Fabricante entities, adding no behaviour of its own.
 */
using PerfilApi.Domain.Entities;

namespace SeguroApp.Services
{
    public class FabricanteDataStore : SeguroApp.DataStore.BaseDB<Fabricante>
    {
        public FabricanteDataStore():base()
        {

        }
    }
}
