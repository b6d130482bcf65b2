/*
 * Describes a Fipe entry by code, model, make and a year range held as strings, with an integer
 * vehicle type.
 */
namespace PerfilApi.Domain.Cotador.Veiculo
{
    public class Fipe
    {
        public string Codigo { get; set; }

        public string Modelo { get; set; }

        public string Marca { get; set; }

        public string AnoMaximo { get; set; }

        public string AnoMinimo { get; set; }

        public int TipoVeiculo { get; set; }
    }
}
