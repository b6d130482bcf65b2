/*
 * Gives model names as strings for a manufacturer id, synchronously.
 */
using System.Collections.Generic;

namespace PerfilApi.Domain.Interfaces
{
    public interface IModeloRepository
    {
        IList<string> GetModelosPorFabricanteId(int fabricanteId);
    }
}
