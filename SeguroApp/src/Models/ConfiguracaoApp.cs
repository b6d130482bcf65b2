/*
 * Carries a single IsCached flag, which starts false.
 */
namespace SeguroApp.Models
{
    public class ConfiguracaoApp
    {
        public bool IsCached { get; set; }

        public ConfiguracaoApp()
        {
        }
    }
}
