/*
 * Fetches ChaveValor configuration entries by keyId asynchronously; forceRefresh defaults to
 * false.
 */
using PerfilApi.Domain.Model;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace SeguroApp.Services.Interfaces
{
    public interface IChaveValorService
    {
        Task<IEnumerable<ChaveValor>> GetConfiguracaoByKeyId(string keyId, bool forceRefresh = false);
    }
}
