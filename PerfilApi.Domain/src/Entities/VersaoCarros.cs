/*
 * VersaoCarros is a plain record of manufacturer, model and version names.
 */
namespace PerfilApi.Domain.Entities
{
    public class VersaoCarros
    {
        public string Fabricante { get; set; }

        public string Modelo { get; set; }

        public string Versao { get; set; }
    }
}
