/*
 * Stores coverage data; reads use a profile id with its Guid key, or the Guid key alone.
 */
using PerfilApi.Domain.Entities;
using System;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface ICoberturaRepository
    {
        Task Save(Cobertura cobertura);
        Task<Cobertura> GetByPerfilId(long id, Guid chave);
        Task<Cobertura> GetByChave(Guid chave);
    }
}
