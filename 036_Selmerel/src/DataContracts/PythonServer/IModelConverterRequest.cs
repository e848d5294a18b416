/*
 * A model conversion request: source path and connection string plus output path and converter
 * type, all with snake_case JSON names.
 */
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer;

public interface IModelConverterRequest:IRequiresSourcePath, IHeaderProvider
{
    [JsonProperty("output_file_path")]
    string OutputFilePath { get; set; }

    [JsonProperty("converter_type")]
    string ConverterType { get; set; }
}
