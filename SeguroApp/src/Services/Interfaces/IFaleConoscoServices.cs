using PerfilApi.Domain.Model;

using System.Threading.Tasks;

namespace SeguroApp.Services.Interfaces
{
    public interface IFaleConoscoServices
    {
        /// <summary>
        /// Sends a contact message.
        /// </summary>
        Task Salvar(FaleConosco faleConosco);
    }
}
