/*
 * Carries only the integer Id of a VeiculoSegurado record.
 */
namespace PerfilApi.Domain.DTO
{
    public class VeiculoSeguradoDTO
    {
        public int Id { get; set; }
    }
}
