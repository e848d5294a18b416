/*
 * Source file path and connection string, which Newtonsoft serializes as file_path and
 * connection_string.
 */
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer;

public interface IRequiresSourcePath : IHeaderProvider
{
    [JsonProperty("file_path")]
    string SourceFilePath { get; set; }

    [JsonProperty("connection_string")]
    string ConnectionString { get; set; }
}
