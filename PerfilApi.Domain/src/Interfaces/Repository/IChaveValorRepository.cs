/*
 * Async access to key-value settings grouped under a key id, read by group, by group and key, or
 * as a boolean feature flag.
 */
using PerfilApi.Domain.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IChaveValorRepository
    {
        Task<IEnumerable<ChaveValor>> GetByKeyId(string key);
        Task<bool> BooleanFeatureFlagByKeyId(string key);
        Task<IEnumerable<ChaveValor>> GetChaveValores();
        Task<ChaveValor> GetValue(string keyId, string key);
        Task SaveOrUpdate(ChaveValor chaveValor);
        /// <summary>
        /// Takes a whole List for one key id at once.
        /// </summary>
        Task UpdateByKeyId(List<ChaveValor> chaveValors, string keyId);
    }
}
