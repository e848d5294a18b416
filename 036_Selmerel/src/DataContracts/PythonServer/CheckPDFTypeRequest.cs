/*
 * A request for checking a PDF's type; the connection string is sent both in the JSON body and as
 * a header.
 */
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer;

public class CheckPDFTypeRequest : IRequiresSourcePath, IHeaderProvider
{
    public string SourceFilePath { get; set; }

    [JsonProperty("connection_string")]
    public string? ConnectionString { get; set; }
        
    public Dictionary<string, string> GetHeaders()
    {
        return new()
        {
            { nameof(ConnectionString), ConnectionString ?? "" },
        };
    }
}
