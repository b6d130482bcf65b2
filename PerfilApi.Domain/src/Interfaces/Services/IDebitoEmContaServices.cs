/*
 * Two-step flow contract: IniciarFluxo starts with number, profile id, Guid key and work item;
 * ProcessarResposta handles each later reply.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.BOT;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface IDebitoEmContaServices
    {
        Task IniciarFluxo(string number, long perfilId, System.Guid chave, int workItemId);
        Task ProcessarResposta(StatusConversa status, string resposta, IList<FluxoConversa> fluxosConversa);
    }
}
