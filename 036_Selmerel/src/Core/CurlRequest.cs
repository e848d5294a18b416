using System.Collections.Generic;

namespace Selmerel.Core
{
    /// <summary>
    /// Parsed form of a cURL command used to build a REST request.
    /// </summary>
    public class CurlRequest
    {
        public CurlRequest()
        {
            // Headers start empty so parsed headers can be added at once.
            Headers = new Dictionary<string, string>();
        }

        public string BaseUrl { get; set; } // base URL without any parameters or variables

        public string HttpMethod { get; set; }

        public string ResourceUrl { get; set; } // path wrt base URL

        public RestParameterPropertiesList RestParameterProperties { get; set; } = new RestParameterPropertiesList();

        public Dictionary<string, string> Headers { get; set; }

        public string ContentType { get; set; }

        public string Body { get; set; }

        public string Summary { get; set; }

        public string InputRawContent { get; set; } = string.Empty;

        public string InputRawContentType { get; set; } = string.Empty;

        // getting dialog and table metadata
        public MetaObject RequestMeta { get; set; }

        // for storing the graphQL query if exists (required for Intellisense)
        public string GraphQLQuery { get; set; }

        /// <summary>
        /// A placeholder field that could be used to store an entity type or other user-defined
        /// info for special handling
        /// </summary>
        public string Identifier { get; set; }
    }
}
