/*
 * Name and code pair for a manufacturer, read from lowercase JSON keys.
 */
using Newtonsoft.Json;

namespace PerfilApi.Domain.Model.VeiculosV2
{
    public partial class FabricanteModel
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }
    }

}
