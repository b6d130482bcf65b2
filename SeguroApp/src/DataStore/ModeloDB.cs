/*
 * Store for Modelo records that uses only what BaseDB<Modelo> provides.
 */
using PerfilApi.Domain.Entities;

namespace SeguroApp.DataStore
{
    public class ModeloDB : BaseDB<Modelo>
    {
    }
}
