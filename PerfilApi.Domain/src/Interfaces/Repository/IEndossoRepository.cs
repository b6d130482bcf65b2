/*
 * Endorsements live under a profile's Guid key; GetById picks one by sequence number, GetByChave
 * returns all.
 */
using PerfilApi.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IEndossoRepository
    {
        Task Save(Endosso endosso);

        Task<Endosso> GetById(Guid chave, int sequencia);

        Task<IList<Endosso>> GetByChave(Guid guid);
    }
}
