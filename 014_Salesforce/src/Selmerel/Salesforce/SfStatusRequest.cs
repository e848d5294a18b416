/*
 * The JSON body that sets an ingest job's state.
 */
using Newtonsoft.Json;

namespace Selmerel.Salesforce
{
    public class SfStatusRequest
    {
        [JsonProperty("state")]

        public string State { get; set; }
    }
}
