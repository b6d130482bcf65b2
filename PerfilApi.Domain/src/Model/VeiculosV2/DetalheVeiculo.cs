/*
 * Vehicle details read from a JSON reply with camelCase keys: price and reference month as text,
 * brand, model, fuel and code, plus an integer year and vehicle type.
 */
using Newtonsoft.Json;

namespace PerfilApi.Domain.Model.VeiculosV2
{
    public partial class DetalheVeiculo
    {
        [JsonProperty("price")]
        public string Price { get; set; }

        [JsonProperty("brand")]
        public string Brand { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }

        /// <summary>
        /// ModelYear and VehicleType are ints, so a JSON string such as "2020" is converted on read
        /// and a non-numeric one throws.
        /// </summary>
        [JsonProperty("modelYear")]
        public int ModelYear { get; set; }

        [JsonProperty("fuel")]
        public string Fuel { get; set; }

        [JsonProperty("codeFipe")]
        public string CodeFipe { get; set; }

        [JsonProperty("referenceMonth")]
        public string ReferenceMonth { get; set; }

        [JsonProperty("vehicleType")]
        public int VehicleType { get; set; }

        [JsonProperty("fuelAcronym")]
        public string FuelAcronym { get; set; }
    }

}
