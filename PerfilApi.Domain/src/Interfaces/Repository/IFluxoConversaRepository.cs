/*
 * Conversation flow steps keyed by TipoConversa and step number, with listing, upsert, delete, and
 * an integration run from an IntegracaoBot request.
 */
using PerfilApi.Domain.Entities.BOT;
using PerfilApi.Domain.Entities.Enums;
using PerfilApi.Domain.Model.Requests;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IFluxoConversaRepository
    {
        Task<IList<FluxoConversa>> GetFluxosByTipoConversa(TipoConversa tipoConversa);
        Task<IList<FluxoConversa>> GetAll();
        /// <summary>
        /// One step is found by the conversation kind plus its int passo.
        /// </summary>
        Task<FluxoConversa> GetById(TipoConversa tipoConversa, int passo);
        Task SaveOrUpdate(FluxoConversa fluxoConversa);
        Task Deletar(FluxoConversa fluxoConversa);
        Task ExecuteIntegracao(IntegracaoBot integracaoBot);
    }
}
