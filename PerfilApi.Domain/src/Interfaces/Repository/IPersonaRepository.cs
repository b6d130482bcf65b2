/*
 * Persona records saved, read by profile id and Guid key, or listed in full.
 */
using PerfilApi.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IPersonaRepository
    {
        Task Save(Persona persona);
        Task<Persona> GetById(long perfilId, Guid chave);
        Task<IList<Persona>> GetAll();
    }
}
