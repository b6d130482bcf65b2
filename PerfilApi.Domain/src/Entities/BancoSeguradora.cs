/*
 * Pairs an insurer name with a bank code and bank name.
 */
namespace PerfilApi.Domain.Entities
{
	public class BancoSeguradora
	{
		public string Seguradora { get; set; }
		public string CodigoBanco { get; set; }
		public string NomeBanco { get; set; }
	}
}
