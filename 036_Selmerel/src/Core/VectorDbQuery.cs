/*
 * A vector query request. Only query, topK and filter are written to JSON, because Newtonsoft
 * ignores Vector and IndexName.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Core;

public class VectorDbQuery
{
    [JsonProperty("query")]
    public string Query { get; set; }

    [JsonProperty("topK")]
    public int TopK { get; set; }

    [JsonProperty("filter")]
    public Dictionary<string, string> Filter { get; set; }

    [JsonIgnore]
    public Vector Vector { get; set; }

    [JsonIgnore]
    public string IndexName { get; set; }
}
