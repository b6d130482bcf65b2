/*
 * Synchronous contact-message contract: read by int id, save, and mark read by id.
 */
using PerfilApi.Domain.Model;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IFaleConoscoRepository
    {
        FaleConosco GetById(int Id);

        void Save(FaleConosco faleConosco);

        void MarcarLido(int id);
    }
}
