/*
 * Adapts a Veiculo into a list item whose Descricao is the vehicle's version. GetVeiculo turns the
 * item back into a new Veiculo built from the five vehicle properties.
 */
namespace SeguroApp.ViewModels.Formularios
{
    using PerfilApi.Domain.Entities;
    using SeguroApp.Infrastructure.Base;

    public class VeiculoBaseItem : BaseListItem
    {
        /// <summary>
        /// The item must not be null, because its properties are read directly.
        /// </summary>
        public VeiculoBaseItem(Veiculo item)
        {
            TipoVeiculo = item.TipoVeiculo;
            Fabricante = item.Fabricante;
            CodigoFipe = item.CodigoFipe;
            Modelo = item.Modelo;
            Versao = item.Versao;
            Descricao = item.Versao;
        }
        public int TipoVeiculo { get; set; }

        public Fabricante Fabricante { get; set; }

        public string CodigoFipe { get; set; }

        public string Modelo { get; set; }

        public string Versao { get; set; }

        public Veiculo GetVeiculo()
        {
            return new Veiculo
            {
                CodigoFipe = CodigoFipe,
                Fabricante = Fabricante,
                TipoVeiculo = TipoVeiculo,
                Modelo = Modelo,
                Versao = Versao
            };
        }
    }
}
