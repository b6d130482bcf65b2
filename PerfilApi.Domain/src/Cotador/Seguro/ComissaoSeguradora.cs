/*
 * Pairs an integer Seguradora with an integer Valor.
 */
namespace PerfilApi.Domain.Cotador.Seguro
{
    public class ComissaoSeguradora
    {
        public int Seguradora { get; set; }

        public int Valor { get; set; }
    }
}
