/*
 * Same two-step shape as the vehicle-year contract, except IniciarConversa receives a ready
 * message string instead of a name, flow and work item id.
 */
using PerfilApi.Domain.Entities.BOT;
using PerfilApi.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface IConfirmarVeiculoWhatssAppServices
    {
        Task IniciarConversa(string whatssappFormatedNumber, string id, string chave, string mensagem);
        Task ProcessarResposta(StatusConversa status, string resposta, IList<FluxoConversa> fluxosConversa);
    }
}
