/*
 * Async contract that stores one proposal signature and hands nothing back.
 */
using PerfilApi.Domain.Entities;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IAssinaturaPropostaRepository
    {
        Task SalvarAssinatura(AssinaturaProposta assinaturaProposta);
    }
}
