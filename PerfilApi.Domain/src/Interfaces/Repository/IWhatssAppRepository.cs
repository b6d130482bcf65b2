/*
 * Stores message status entries and conversation records separately, reading each back as a list
 * by a phone number string.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.BOT;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IWhatssAppRepository
    {
        Task SaveStatusConversa(StatusConversa statusConversa);
        Task SaveConversa(Conversa conversa);
        Task<IList<StatusConversa>> GetStatusConversa(string from);
        Task<IList<Conversa>> GetConversasByNumber(string number);
    }
}
