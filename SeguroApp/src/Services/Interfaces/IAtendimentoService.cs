/*
 * Internal contract that asynchronously creates a new Atendimento record, with no returned value.
 */
using PerfilApi.Domain.Model;

using System.Threading.Tasks;

namespace SeguroApp.Services.Interfaces
{
    interface IAtendimentoService
    {        
        Task GerarNovoAtendimento(Atendimento atendimento);
    }
}
