/*
 * Same shape as the debit flow: IniciarFluxo starts with number, profile id, Guid key and work
 * item; ProcessarResposta handles replies.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.BOT;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface IVendaServices
    {
        Task IniciarFluxo(string number, long perfilId, System.Guid chave, int workItemId);
        Task ProcessarResposta(StatusConversa status, string resposta, IList<FluxoConversa> fluxosConversa);
    }
}
