/*
 * Address bot flow with the same two-method shape as IBoletoServices: start from a formatted
 * number with profile, key and work item, then process replies.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.BOT;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface IBotEnderecoServices
    {
        Task IniciarFluxo(string whatssappFormatedNumber, long perfilId, Guid chave, int workItemId);
        Task ProcessarResposta(StatusConversa status, string resposta, IList<FluxoConversa> fluxosConversa);
    }
}
