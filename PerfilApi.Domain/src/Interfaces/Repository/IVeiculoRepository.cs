/*
 * Vehicle catalog reads: manufacturers with or without a TipoVeiculo filter, models by name, and
 * versions by manufacturer, model and type.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IVeiculoRepository
    {
        Task<IList<Model.Fabricante>> GetFabricantes(TipoVeiculo tipoVeiculo);
        Task<IList<Model.Fabricante>> GetFabricantes();
        Task<IList<Model.Modelo>> GetModelos(string nome);
        /// <summary>
        /// Versions come back as Veiculo entities.
        /// </summary>
        Task<IList<Veiculo>> GetVersoes(string fabricante, string modelo, TipoVeiculo tipoVeiculo);
    }
}
