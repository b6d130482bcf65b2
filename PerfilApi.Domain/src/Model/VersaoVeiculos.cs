/*
 * Plain record that names a manufacturer, a model and a version as strings.
 */
namespace PerfilApi.Domain.Model
{
    public class VersaoVeiculos
    {
        public string Fabricante { get; set; }
        
        public string Modelo { get; set; }

        public string Versao { get; set; }

    }
}
