/*
 * Conversation contract keyed by TipoConversa, with two IniciarConversa overloads, one reply
 * handler, and calls that finish a conversation or mark it for attention.
 */
using PerfilApi.Domain.Entities.Enums;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface IConversaServices
    {
        Task FinalizaConversa(string number, string message);
        /// <summary>
        /// Optional parameters let callers supply only the number and conversation type.
        /// </summary>
        Task IniciarConversa(string whatssappFormatedNumber, TipoConversa tipoConversa, string id = "0", string chave = "00000000-0000-0000-0000-000000000000", string nome = null, int workItemId = 0);
        Task IniciarConversa(long id, System.Guid guid, TipoConversa atendimentoVendaOnLine);
        Task MarcarAtendimento(string number, string message);
        Task ProcessarResposta(string from, string respsota, TipoConversa tipoConversa);
    }
}
