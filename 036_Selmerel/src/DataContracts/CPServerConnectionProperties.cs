/*
 * Holds what is needed to address a server: authentication, a base path, and a ServerUri built
 * once in the constructor from the service address and port, which request URLs then extend with
 * BaseUri.
 */
using Selmerel.Core;
namespace Selmerel.DataContracts

{
    public class CPServerConnectionProperties
    {
        public WebAuthentication Authentication { get; set; }
        private string ServiceUri {  get; set; }
        public string BaseUri { get; set; } 
        private int Port { get; set; }
        public string ServerUri {  get; }
        public string Root {  get; set; }
        public CPServerConnectionProperties(WebAuthentication authentication, string serviceUri, int port, string baseUri)
        {
            Authentication = authentication;
            ServiceUri = serviceUri;
            BaseUri = baseUri;
            Port = port;
            // For example, service address "S" and port 8080 give "S:8080".
            ServerUri = ServiceUri + ":" + Port;   
        }
    }
}
