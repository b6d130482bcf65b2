/*
 * Asynchronous email sending for a record identified by long id, Guid and work item id;
 * EnviarEmailPadrao also takes a TemplateEmail.
 */
using PerfilApi.Domain.Cotador;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface IEmailHttpServices
    {
        Task SendEmailResultados(long id, System.Guid chave, int workItemId);
        Task EnviarEmailPadrao(long id, System.Guid guid, int workItemId, TemplateEmail templateEmail);
    }
}
