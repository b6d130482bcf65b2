/*
 * Store for Perfil records. Beyond the generic operations, it finds profiles by id, by status or
 * by recency. It can update a whole profile, only its status (by id or by key string), or its
 * CotacaoExpirada flag, and it can delete by id.
 */
using PerfilApi.Domain.Entities;

using System.Collections.Generic;

namespace SeguroApp.DataStore.Interfaces
{
    public interface IPerfilDB : IDataStore<Perfil>
    {
        IEnumerable<Perfil> GetUltimoNaoTerminado();
        Perfil GetById(long id);
        void Update(Perfil perfil);
        void UpdateStatus(long id, Status status);
        void DeleteById(long id);
        Perfil GetUltimoPerfil();
        void UpdateStatus(string chave, Status status);
        void UpdateCotacaoExpirada(long id, bool cotacaoExpirada);
    }
}
