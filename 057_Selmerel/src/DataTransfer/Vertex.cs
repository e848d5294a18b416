using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using Selmerel.Core;
using Newtonsoft.Json;
using LocNamespace = Selmerel.Localization;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Coordinate pair read from the OCR JSON through the lowercase "x" and "y" keys.
    /// </summary>
    public class Vertex
    {
        [JsonProperty("x")]
        public double X { get; set; }

        [JsonProperty("y")]
        public double Y { get; set; }
    }
}
