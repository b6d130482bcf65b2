/*
 * Insurance entity contract; the alias pins Seguro to the Entities type whatever
 * PerfilApi.Domain.Model holds.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Model;
using System;
using System.Threading.Tasks;
using Seguro = PerfilApi.Domain.Entities.Seguro;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface ISeguroRepository
    {
        Task<Seguro> Save(Seguro seguro);
        Task<Seguro> GetById(long idLead, Guid guid);
        /// <summary>
        /// Changes a profile's status, with the profile given as a PerfilChave.
        /// </summary>
        Task MudarStatus(PerfilChave perfil, Status cotando);
    }
}
