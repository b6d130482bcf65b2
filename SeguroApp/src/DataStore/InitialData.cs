/*
 * Seeds the local LiteDB store by bulk-inserting the ChaveValor entries returned by Get.
 */
using PerfilApi.Domain.Model;


namespace SeguroApp.DataStore
{
    public partial class InitialData
    {
        public void Load()
        {

            App.LiteDB.GetCollection<ChaveValor>().InsertBulk(Get());
        }

    }

}
