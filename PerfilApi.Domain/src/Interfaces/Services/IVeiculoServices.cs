/*
 * Vehicle lookups: by FIPE code string, returning a list of VeiculoAno, and by nullable int id,
 * returning a Veiculo.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Model.HttpResponses;
using System.Collections.Generic;
using System.Threading.Tasks;
using VeiculoAno = PerfilApi.Domain.Model.HttpResponses.VeiculoAno;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface IVeiculoServices
    {
        Task<IList<VeiculoAno>> GetDetalheVeiculo(string fipe);
        Task<Veiculo> GetVeiculoById(int? id);
    }
}
