/*
 * Renewal insurance records, upserted and read by long id plus Guid key.
 */
using PerfilApi.Domain.Entities;
using System;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface ISeguroRenovacaoRepository
    {
        Task SaveOrUpdate(SeguroRenovacao seguro);
        Task<SeguroRenovacao> GetById(long id, Guid chave);
    }
}
