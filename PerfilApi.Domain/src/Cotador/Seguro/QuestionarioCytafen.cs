/*
 * Wraps a Questionario together with an integer TipoVeiculo.
 */
namespace PerfilApi.Domain.Cotador.Seguro
{
    public class QuestionarioCytafen
    {
        public Questionario Data { get; set; }

        public int TipoVeiculo { get; set; }
    }
}
