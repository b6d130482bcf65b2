/*
 * Carries an integer id and a url string, both settable properties.
 */
namespace PerfilApi.Domain.Cotador.AzureDevops
{
    public class PBIResponse
    {
        public int id { get; set; }
        public string url { get; set; }
    }
}
