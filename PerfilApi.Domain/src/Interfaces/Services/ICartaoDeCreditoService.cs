/*
 * Credit-card bot flow with IBoletoServices' signatures: start by number, profile id, Guid key and
 * work item id, and process replies against flow steps.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.BOT;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface ICartaoDeCreditoService
    {
        Task IniciarFluxo(string number, long perfilId, Guid chave, int workItemId);
        Task ProcessarResposta(StatusConversa status, string resposta, IList<FluxoConversa> fluxosConversa);
    }
}
