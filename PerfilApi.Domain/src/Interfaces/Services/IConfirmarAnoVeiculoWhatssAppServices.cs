/*
 * Contract for a two-step conversation: IniciarConversa starts it for a formatted number with one
 * FluxoConversa, and ProcessarResposta handles each reply given its status and flows.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.BOT;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface IConfirmarAnoVeiculoWhatssAppServices
    {
        Task IniciarConversa(string whatssappFormatedNumber, string id, string chave, string nome, FluxoConversa fluxosConversa, int workItemId);
        Task ProcessarResposta(StatusConversa status, string resposta, IList<FluxoConversa> fluxosConversa);
    }
}
