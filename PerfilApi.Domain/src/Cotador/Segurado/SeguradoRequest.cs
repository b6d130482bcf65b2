/*
 * Wraps a SeguradoCytafen in Data next to request details: calculation type, broker name and id,
 * an id string and a partner number.
 */
namespace PerfilApi.Domain.Cotador.Segurado
{
    public class SeguradoRequest
    {
        public SeguradoCytafen Data { get; set; }

        public int CalculationType { get; set; }

        public string InsuranceBroker { get; set; }

        public int BrokerId { get; set; }

        public string Id { get; set; }

        public int Partner { get; set; }
    }
}
