/*
 * Seguradora holds an insurer's name.
 */
namespace PerfilApi.Domain.Entities
{
    public class Seguradora
    {
        public string Nome { get; set; }
    }
}
