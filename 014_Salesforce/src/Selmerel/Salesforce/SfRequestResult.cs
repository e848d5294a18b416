/*
 * One record's outcome from a REST write: Id, success, whether the record was created, and its
 * errors.
 */
using Newtonsoft.Json;

namespace Selmerel.Salesforce
{
    public class SfRequestResult
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("created")]
        public bool Created { get; set; }

        [JsonProperty("errors")]
        public SfError[] Errors { get; set; }
    }
}
