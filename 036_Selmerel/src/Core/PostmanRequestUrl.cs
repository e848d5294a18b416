/*
 * Parsed URL of a request; the resolver rebuilds the resource from raw, and GetParams reads query
 * to create query parameters.
 */
using Newtonsoft.Json.Linq;

namespace Selmerel.Core
{
    public class PostmanRequestUrl
    {
        public string raw { get; set; }
        public string protocol { get; set; }
        public string[] host { get; set; }
        public string[] path { get; set; }
        public string port { get; set; }
        public PostmanQueryParams[] query { get; set; }
        public PostmanVariables[] variable { get; set; }
    }
}
