/*
 * Model year with a fuel type and a value kept as text.
 */
namespace PerfilApi.Domain.Model.HttpResponses
{
    public class VeiculoAno
    {
        public int AnoModelo { get; set; }
        public string Combustivel { get; set; }
        public string Valor { get; set; }
    }
}
