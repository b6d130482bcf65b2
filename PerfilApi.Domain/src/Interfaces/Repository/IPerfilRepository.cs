/*
 * Profile storage contract, addressed mostly by a long id paired with a Guid key; GenerateId
 * returns such a pair as a Tuple.
 */
using PerfilApi.Domain.DTO;
using PerfilApi.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IPerfilRepository
    {
        Task<Perfil> Save(Perfil perfilEntity);
        Task<Perfil> GetPerfilById(long id, Guid chave);
        Task<IList<Perfil>> GetPerfisByStatus(Status status);
        /// <summary>
        /// This overload adds a start date to the status filter.
        /// </summary>
        Task<IList<Perfil>> GetPerfisByStatus(Status status, DateTime beginDate);
        Task<IList<Perfil>> GetPerfisByIds(long[] ids);
        Task<PerfilStatusDTO> GetStatusById(long id, Guid chave);
        Task<IList<Perfil>> GetAll();
        Task<IList<Perfil>> GetPerfisGreaterThen(long perfilId);
        /// <summary>
        /// Takes an existing profile as input and returns a new Perfil.
        /// </summary>
        Task<Perfil> CreateNewPerfil(Perfil perfilAntigo);
        Task<Perfil> GetPerfilByChave(Guid chave);
        /// <summary>
        /// Update and UpdateStatus are separate calls, and each takes the whole Perfil.
        /// </summary>
        Task Update(Perfil perfil);
        Task UpdateStatus(Perfil perfil);
        Task<IList<Perfil>> GetByDate(DateTime date);

        Task<Tuple<long, Guid>> GenerateId();
    }
}
