/*
 * Returns manufacturers filtered by vehicle type, synchronously, as an IList of Fabricante.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using System.Collections.Generic;

namespace PerfilApi.Domain.Interfaces
{
    public interface IFabricanteRepository
    {
        IList<Fabricante> GetFabricantesPorTipo(TipoVeiculo tipoVeiculo);
    }
}
