/*
 * Holds Caminhao answers as string codes copied from option keys by ToCaminhao. Every field is
 * null when the profile has none.
 */
namespace PerfilApi.Domain.Cotador.Veiculo
{
    public class Caminhao
    {
        public string Carga { get; set; }
        public string Carroceria { get; set; }
        public string Equipamento { get; set; }
        public string GerenciamentoRisco { get; set; }
        public string Uso { get; set; }
        public string RegiaoCirculacao { get; set; }
        public string SeguroCarga { get; set; }
        public string Garagem { get; set; }
        public string ProprioEstado { get; set; }
        public string Periodo { get; set; }
    }
}
