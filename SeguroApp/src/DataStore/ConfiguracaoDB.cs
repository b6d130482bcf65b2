using SeguroApp.Models;

namespace SeguroApp.DataStore
{
    /// <summary>
    /// Local store for ConfiguracaoApp records, with nothing added to BaseDB.
    /// </summary>
    public class ConfiguracaoDB : BaseDB<ConfiguracaoApp>
    {
    }
}
