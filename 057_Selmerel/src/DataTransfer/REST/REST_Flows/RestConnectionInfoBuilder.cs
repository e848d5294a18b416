/*
 * Produces connection settings for a shared test-flow connection. The name and base URL depend
 * only on whether processing is asynchronous. Authentication is OAuth2 with a manually provided
 * access token taken from JaldaLinContext.AuthToken.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    public class RestConnectionInfoBuilder : DisposableBase
    {
        private Endpoint _Endpoint;
        private bool _IsAsync;

        public RestConnectionInfoBuilder(Endpoint endpoint)
        {
            _Endpoint = endpoint;
            // Only Async counts as asynchronous here; any other request type, Both included,
            // selects the sync connection name and host URL.
            _IsAsync = _Endpoint.RequestType == RequestProcessingType.Async;
        }

        /// <summary>
        /// The endpoint is left unset; GetApiConnectInfo uses only the async flag.
        /// </summary>
        public RestConnectionInfoBuilder(bool isAsync)
        {
            _IsAsync = isAsync;
        }

        public RestApiConnectInfo GetApiConnectInfo()
        {
            var apiConnectInfo = new RestApiConnectInfo
            {
                Name = GetSharedConnectionName(),
                BaseUrl = new EndpointBaseUrl().GetHostUrl(_IsAsync),
                AuthenticationInfo = new Core.RestApi.OAuthTokenParam
                {
                    ApiSecuritySchemeType = ApiSecuritySchemeType.OAuth2,
                    ProvideTokenManually = true,
                    Token = new Core.RestApi.Token
                    {
                        AccessToken = new EncryptedString { Value = JaldaLinContext.AuthToken }
                    }
                }
            };

            return apiConnectInfo;
        }

        private string GetSharedConnectionName()
        {
            if (_IsAsync) return "AsyncTestFlowConnection";

            return "SyncTestFlowConnection";
        }
    }
}
