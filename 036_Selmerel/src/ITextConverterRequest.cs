/*
 * Newtonsoft serialization maps the source path to the file_path key.
 */
using Newtonsoft.Json;

public interface ITextConverterRequest
{
    [JsonProperty("file_path")]
    string SourceFilePath { get; set; }
}
