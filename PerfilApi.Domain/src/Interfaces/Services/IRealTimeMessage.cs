/*
 * One asynchronous call that posts a CotacaoStatusMessage; nothing else is exposed.
 */
using PerfilApi.Domain.Model.HttpResponses;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface IRealTimeMessage
    {
        Task PostMessageCotacao(CotacaoStatusMessage cotacao);
    }
}
