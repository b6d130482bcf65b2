/*
 * Minimal record with an integer Id and a display name.
 */
namespace PerfilApi.Domain.Model
{
    public class Modelo
    {
        public int Id { get; set; }
        
        public string Nome { get; set; }
    }
}
