/*
 * Manufacturer entry holding a numeric Id, a display name, a vehicle type and an integer Ordem.
 */
namespace PerfilApi.Domain.Model
{
    using PerfilApi.Domain.Entities.Enums;

    public class Fabricante
    {
        public int Id { get; set; }
        
        public string Nome { get; set; }
        
        public TipoVeiculo TipoVeiculo { get; set; }
        
        public int Ordem { get; set; }
    }
}
