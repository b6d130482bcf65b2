/*
 * Bot-service users keyed by phone number string: save one, read one by number, or list all.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.BOT;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IUsuarioAtendimentoBotRepository
    {
        Task Save(UsuarioAtendimentoBOT persona);
        Task<UsuarioAtendimentoBOT> GetById(string number);
        Task<IList<UsuarioAtendimentoBOT>> GetAll();
    }
}
