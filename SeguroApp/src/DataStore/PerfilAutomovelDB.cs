/*
 * Implements the Perfil store over the inherited item list and the LiteDB collection reached
 * through App. Lookups filter GetItems() in memory, while writes go straight to the collection.
 * Each partial update first reads the profile, changes one field, then writes the whole record
 * back. When no profile matches, a partial update does nothing.
 */
using PerfilApi.Domain.Entities;

using SeguroApp.DataStore.Interfaces;

using System;
using System.Collections.Generic;
using System.Linq;

namespace SeguroApp.DataStore
{
    public class PerfilAutomovelDB : BaseDB<Perfil>, IPerfilDB
    {
        public Perfil GetById(long id)
        {
            return GetItems().Where(x => x.Id == id).FirstOrDefault();
        }

        public IEnumerable<Perfil> GetUltimoNaoTerminado()
        {
            return GetItems().Where(x => x.Status == Status.Cotando);
        }

        public void Update(Perfil perfil)
        {
            App.LiteDB.GetCollection<Perfil>().Update(perfil);

        }

        public void UpdateStatus(long id, Status status)
        {
            Perfil perfil = GetById(id);

            if (perfil != null)
            {
                perfil.Status = status;
                Update(perfil);
            }

        }

        public void DeleteById(long id)
        {
            App.LiteDB.GetCollection<Perfil>().DeleteMany(x => x.Id == id);
        }

        public Perfil GetUltimoPerfil()
        {
            // Picks the most recently started profile among those whose status is not Cotando,
            // returning null when there is none.
            return GetItems().Where(x => x.Status != Status.Cotando).OrderByDescending(x => x.DataInicioPreenchimento).FirstOrDefault();
        }

        public void UpdateStatus(string chave, Status status)
        {
            // Guid.Parse runs inside the filter for each profile, so a malformed chave string
            // throws once any profile is checked.
            Perfil perfil = GetItems().Where(x => x.Chave == Guid.Parse(chave)).FirstOrDefault();

            if (perfil != null)
            {
                perfil.Status = status;
                Update(perfil);
            }
        }

        public void UpdateCotacaoExpirada(long id, bool cotacaoExpirada)
        {
            Perfil perfil = GetById(id);

            if (perfil != null)
            {
                perfil.CotacaoExpirada = cotacaoExpirada;
                Update(perfil);
            }
        }
    }
}
