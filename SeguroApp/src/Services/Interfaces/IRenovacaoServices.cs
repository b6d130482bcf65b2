/*
 * Asynchronously saves DadosRenovacao together with the bytes passed as apoliceToByteArray.
 */
using PerfilApi.Domain.Entities;

using System.Threading.Tasks;

namespace SeguroApp.Services.Interfaces
{
    public interface IRenovacaoServices
    {
        Task SalvarDadosRenovacao(DadosRenovacao dadosRenovacao, byte[] apoliceToByteArray);
    }
}
