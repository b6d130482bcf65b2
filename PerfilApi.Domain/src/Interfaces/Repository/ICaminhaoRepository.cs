/*
 * Saves truck data asynchronously and returns a Caminhao entity.
 */
using PerfilApi.Domain.Entities;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface ICaminhaoRepository
    {
        Task<Caminhao> Save(Caminhao caminhaoEntity);
    }
}
