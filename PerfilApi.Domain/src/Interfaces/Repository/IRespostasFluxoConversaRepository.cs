/*
 * Answers to conversation flow steps, keyed by phone number, TipoConversa and step, which is
 * IFluxoConversaRepository's kind-and-step key with a number added.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IRespostasFluxoConversaRepository
    {
        Task<RespostasFluxoConversa> GetById(string celular, TipoConversa tipoConversa, int passo);
        Task SaveOrUpdate(RespostasFluxoConversa fluxoConversa);
        Task<IList<RespostasFluxoConversa>> GetByNumber(string number, TipoConversa tipoConversa);
    }
}
