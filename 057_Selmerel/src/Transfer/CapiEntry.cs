/*
 * Holds one recorded API response, pairing the resource path it was fetched from with the raw
 * response text.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Selmerel.Transfer
{
    public class CapiEntry
    {
        [JsonPropertyName("ResourcePath")]
        public string ResourcePath { get; set; } = string.Empty;

        [JsonPropertyName("ResponseText")]
        public string ResponseText { get; set; } = string.Empty;
    }
}
