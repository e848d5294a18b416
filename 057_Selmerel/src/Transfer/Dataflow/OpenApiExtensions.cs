/*
 * Derives names for an OpenAPI REST item: the input and output top meta names, with "Body" used
 * when the layout is null or named "Record", and the header that carries an ETag.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public static class OpenApiExtensions
{
    public static string GetInputTopMetaName(this DataflowItemDataRestOpenApi api)
    {
        string s = api.InputLayout == null ? "Body" : api.InputLayout.Name;
        return s == "Record" ? "Body" : s;
    }

    public static string GetOutputTopMetaName(this DataflowItemDataRestOpenApi api)
    {
        string s = api.OutputLayout == null ? "Body" : api.OutputLayout.Name;
        return s == "Record" ? "Body" : s;
    }

    public static string GetEtagHeaderName(this DataflowItemDataRestOpenApi api)
    {
        // If-None-Match fits reads, where a matching ETag means the resource is unchanged;
        // If-Match makes a write apply only to the expected version.
        return api.IsRetrieving ? "If-None-Match" : "If-Match";
    }
}
