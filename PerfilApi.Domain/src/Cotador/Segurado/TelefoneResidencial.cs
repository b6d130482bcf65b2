/*
 * Home phone split into area code and number, both strings.
 */
namespace PerfilApi.Domain.Cotador.Segurado
{
    public class TelefoneResidencial
    {
        public string Ddd { get; set; }
        public string Numero { get; set; }
    }
}
