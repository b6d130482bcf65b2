/*
 * Vehicle catalog lookups whose parameters chain: manufacturers by TipoVeiculo, then models by
 * type and manufacturer, then versions by manufacturer, model and type. VeiculoAno entries are
 * fetched by fipe code, and a single Veiculo by manufacturer and fipe. Optional forceRefresh
 * parameters default to false.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace SeguroApp.Services.Interfaces
{
    public interface IVeiculoServices
    {
        Task<IEnumerable<Fabricante>> GetFabricantesPorTipo(TipoVeiculo tipoVeiculo, bool forceRefresh = false);

        Task<IEnumerable<Modelo>> GetModelosPorFabricante(TipoVeiculo tipoVeiculo, string fabricante, bool forceRefresh = false);

        /// <summary>
        /// Unlike GetModelosPorFabricante, this method takes tipoVeiculo last, after fabricante and
        /// modelo.
        /// </summary>
        Task<IEnumerable<Veiculo>> GetVersoesPorFabricanteModelo(string fabricante, string modelo, TipoVeiculo tipoVeiculo, bool forceRefresh = false);

        Task<Veiculo> GetVeiculoById(string fabricante, string fipe);

        Task<IEnumerable<VeiculoAno>> GetVeiculosAno(string fipe, bool forceRefresh = false);
    }
}
