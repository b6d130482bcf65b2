/*
 * One asynchronous call that sends a CotacaoRequest and returns no result.
 */
using PerfilApi.Domain.Cotador;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface ICotacaoHttpServices
    {
        Task Send(CotacaoRequest cotacaoAuto);
    }
}
