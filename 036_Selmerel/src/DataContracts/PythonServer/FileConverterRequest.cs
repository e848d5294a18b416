/*
 * A generic conversion request naming a file, a converter and free-form options; the two strings
 * hold null until a caller assigns them.
 */
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer
{
    public class FileConverterRequest
    {
        [JsonProperty("file_path")]
        public string FilePath { get; set; } = null!;

        [JsonProperty("converter_type")]
        public string ConverterType { get; set; } = null!;

        [JsonProperty("options")]
        public object? Options { get; set; }
    }
}
