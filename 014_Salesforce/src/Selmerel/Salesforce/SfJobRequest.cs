/*
 * The body posted to create an ingest job: operation, object, content type, line ending and
 * external id field.
 */
using Newtonsoft.Json;

namespace Selmerel.Salesforce
{
    public class SfJobRequest
    {

        [JsonProperty("operation")]
        public string Operation { get; set; }

        [JsonProperty("object")]
        public string Object { get; set; }

        [JsonProperty("contentType")]
        public string ContentType { get; set; }

        /// <summary>
        /// Defaults to CRLF, so the uploaded CSV must end its lines that way unless this value is
        /// changed.
        /// </summary>
        [JsonProperty("lineEnding")]
        public string LineEnding { get; set;  } = "CRLF";
        
        [JsonProperty("externalIdFieldName")]
        public string ExternalIdFieldName { get; set; }
    }
}
