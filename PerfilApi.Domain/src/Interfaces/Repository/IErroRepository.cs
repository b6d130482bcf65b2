/*
 * Async contract that persists one Erro record and returns nothing.
 */
using PerfilApi.Domain.Entities.Base;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IErroRepository
    {
        public Task Save(Erro erro);
    }
}
