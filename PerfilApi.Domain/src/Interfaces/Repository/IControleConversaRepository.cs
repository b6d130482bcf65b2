/*
 * Async contract for conversation-control records looked up by phone number, optionally narrowed
 * to pending ones or to one TipoConversa.
 */
using PerfilApi.Domain.Entities.BOT;
using PerfilApi.Domain.Entities.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IControleConversaRepository
    {
        Task<IList<ControleConversa>> GetByNumber(string number);
        /// <summary>
        /// Save hands back a ControleConversa rather than a bare Task.
        /// </summary>
        Task<ControleConversa> Save(ControleConversa controleConversa);
        Task<IList<ControleConversa>> GetConversasPendentes(string number);
        Task<IList<ControleConversa>> GetByNumberAndTipoConversa(string number, TipoConversa tipoConversa);
    }
}
