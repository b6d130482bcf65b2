/*
 * Summarizes a profile's state by its 64-bit Id, with the Status entity, two quote flags and two
 * nullable timestamps.
 */
#region

using System;

#endregion

namespace PerfilApi.Domain.DTO
{
    public class PerfilStatusDTO
    {
        public Int64 Id { get; set; }

        public Entities.Status Status { get; set; }

        public bool CotacaoExpirada { get; set; }

        public bool PossuiCotacoes { get; set; }

        public DateTime? DataModificacao { get; set; }

        public DateTime? DataInicioVigencia { get; set; }
    }
}
