/*
 * Holds the vehicle data as strings, built by ToVeiculo from the profile's VeiculoSegurado and a
 * Veiculo entity. The years are stringified numbers, and Placa is empty when ValidaPlaca rejects
 * the plate.
 */
namespace PerfilApi.Domain.Cotador.Veiculo
{
    public class VeiculoCytafen
    {
        public string NumeroChassi { get; set; }

        public string Placa { get; set; }

        public string Modelo { get; set; }

        public string Fabricante { get; set; }

        public string AnoFabricacao { get; set; }

        public string AnoModelo { get; set; }

        public string CodigoFipe { get; set; }

        public string ZeroKm { get; set; }

        public string Rastreador { get; set; }

        public string Antifurto { get; set; }

        public string Alienado { get; set; }

        public string Combustivel { get; set; }

        public string CepPernoite { get; set; }

        public string KitGas { get; set; }

        public Fipe Fipe { get; set; }
    }
}
