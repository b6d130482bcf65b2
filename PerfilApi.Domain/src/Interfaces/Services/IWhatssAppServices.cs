/*
 * WhatsApp sending contract mixing awaitable calls, returning a WhatsAppResponse or bool, with
 * void calls whose completion the caller cannot await.
 */
using PerfilApi.Domain.Model.HttpResponses;
using System;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface IWhatssAppServices
    {
        Task<WhatsAppResponse> SendMessage(string whatssappFormatedNumber, string mensagem);
        /// <summary>
        /// Void overload: unlike the string-only SendMessage, callers get no response or task to
        /// await.
        /// </summary>
        void SendMessage(Uri imagemUri, string whatssappFormatedNumber, string mensagem);
        void SendDefaultMessage(string from);
        void SendDefaultMessagecadastroFaltante(string from);
        Task<bool> SendDelayMessage(long id, Guid chave, string telefone, string nome, int workItemId);
        Task<bool> SendCorretorMessage(long id, Guid chave, int workItemId);
        Task<bool> SendCorretorVendaOnLine(long perfilId, Guid chave, int workItemId);
        Task<WhatsAppResponse> SendMessageComAtendimento(string whatssappFormatedNumber, string message);
    }
}
