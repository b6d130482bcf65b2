/*
 * One asynchronous handler taking a StatusConversa and reply text, without the flow list other
 * handlers receive.
 */
using PerfilApi.Domain.Entities.BOT;
using PerfilApi.Domain.Entities;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface IResultadosWhatssAppServices
    {
        Task ProcessarResultado(StatusConversa status, string resposta);
    }
}
