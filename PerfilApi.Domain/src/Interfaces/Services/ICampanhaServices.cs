/*
 * Only reply handling here; unlike the other bot services there's no IniciarFluxo.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.BOT;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface ICampanhaServices
    {
        Task ProcessarResposta(StatusConversa status, string resposta, IList<FluxoConversa> fluxosConversa);
    }
}
