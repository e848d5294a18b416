/*
 * Holds one error from a Salesforce response: status code, error code, message and affected
 * fields.
 */
using Newtonsoft.Json;

namespace Selmerel.Salesforce
{
    public class SfError
    {
        [JsonProperty("statusCode")]

        public string StatusCode { get; set; }

        [JsonProperty("errorCode")]

        public string ErrorCode { get; set; }

        [JsonProperty("message")]

        public string ErrorMessage { get; set; }

        [JsonProperty("field")]

        public string[] Field { get; set; }
    }
}
