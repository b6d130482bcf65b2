/*
 * Insured-vehicle contract: Save returns a record, UpdateVeiculo takes an existing item, and
 * GetById uses profile id with Guid key.
 */
using PerfilApi.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IVeiculoSeguradoRepository
    {
        Task<VeiculoSegurado> Save(VeiculoSegurado veiculoSegurado);
        Task<IList<VeiculoSegurado>> GetAll();
        Task UpdateVeiculo(VeiculoSegurado item);
        Task<VeiculoSegurado> GetById(long perfilId, Guid chave);
    }
}
