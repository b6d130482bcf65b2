/*
 * Saves the main driver and reads it back by a long profile id plus Guid key.
 */
using PerfilApi.Domain.Entities;
using System;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface ICondutorPrincipalRepository
    {
        Task<CondutorPrincipal> Save(CondutorPrincipal condutor);
        Task<CondutorPrincipal> GetCondutorPrincipalByIdChave(long perfilId, Guid chave);
    }
}
