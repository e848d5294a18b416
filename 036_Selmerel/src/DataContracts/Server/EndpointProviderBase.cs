using Selmerel.Core;

namespace Selmerel.DataContracts.Server
{
    /// <summary>
    /// Abstract class for providing API endpoints URLs
    /// </summary>
    public abstract class EndpointProviderBase
    {
        /// <summary>
        /// ApiService name
        /// </summary>
        protected abstract string ApiServiceName { get; }
        
        /// <summary>
        /// Method finalizes the API endpoint URL (appended with API endpoint path or not) with API service name depending on
        /// <see cref="JaldaLinContext.UseProxyForApis"/>.
        /// </summary>
        /// <param name="endpoint"></param>
        /// <returns></returns>
        protected string FormatEndpoint(string endpoint)
        {
            // No separator is inserted, so endpoint should start with "/". With proxying on,
            // ApiServiceName "openai" and endpoint "/v1/chat" give
            // "api/v2/aiproxy/openai/v1/chat".
            if (JaldaLinContext.UseProxyForApis)
            {
                return $"api/v2/aiproxy/{ApiServiceName}{endpoint}";
            }
            return endpoint;
        }
    }
}
