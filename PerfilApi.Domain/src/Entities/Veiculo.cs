namespace PerfilApi.Domain.Entities
{
    /// <summary>
    /// This holds a vehicle identified by its FIPE data.
    /// </summary>
    public class Veiculo
    {
        public int TipoVeiculo { get; set; }

        public Fabricante Fabricante { get; set; }

        /// <summary>
        /// Propriedade utilizada pela FIPE para Definir o Veículo Automóvel, Moto etc...
        /// </summary>
        public string CodigoFipe { get; set; }
        
        public string CodigoModelo { get; set; }
        
        /// <summary>
        /// Nome do Modelo do Veículo
        /// </summary>
        public string Modelo { get; set; }

        /// <summary>
        /// Versão específica de um Modelo de um Veículo, exemplo: GTI         
        /// </summary>
        public string Versao { get; set; }

        /// <summary>
        /// Null parts become empty text. With no manufacturer, the result starts with "-".
        /// </summary>
        public string Descricao { get { return this.Fabricante?.Nome + "-" + this.Modelo + "-" + this.Versao; } }
    }
}
