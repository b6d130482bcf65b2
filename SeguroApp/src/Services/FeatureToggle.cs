using SeguroApp.Services.Interfaces;

using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace SeguroApp.Services
{
    /// <summary>
    /// Switches read from the server's configuration lists.
    /// </summary>
    public static class FeatureToggle
    {
        public static async Task<bool> CheckCotacaoOnLine()
        {
            try
            {
                // Any entry with the value "SIM" turns online quoting on. An empty list or a
                // failure counts as off.
                var conf = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("cotacao-online", true);

                return conf.Any(x => x.Value == "SIM");
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro CheckCotacaoOnLine");
                return false;
            }
        }
    }
}
