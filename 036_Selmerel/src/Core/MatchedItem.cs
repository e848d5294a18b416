/*
 * A vector search hit read from JSON; Score is null when the score is absent.
 */
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Core;

public class MatchedItem : IVectorMatchedItem
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("score")]
    public double? Score { get; set; }
}
