/*
 * Builds connection settings for calling REST endpoints under test. It picks the async or sync
 * host URL and a matching shared connection name, and it adds an OAuth2 token set as manually
 * provided and taken from JaldaLinContext.AuthToken.
 */
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer
{
    public class RestConnectionInfoBuilder : DisposableBase
    {
        private EndpointDetailsDisplayObject _Endpoint;
        private bool _IsAsync;

        public RestConnectionInfoBuilder(EndpointDetailsDisplayObject endpoint)
        {
            _Endpoint = endpoint;
            // Any request type other than Async is treated as sync.
            _IsAsync = _Endpoint.RequestType == RequestProcessingType.Async;
        }

        public RestConnectionInfoBuilder(bool isAsync)
        {
            _IsAsync = isAsync;
        }

        /// <summary>
        /// Each call builds a new object and reads the token at that moment, so a token that
        /// changes afterwards needs another call.
        /// </summary>
        public RestApiConnectInfo GetApiConnectInfo()
        {
            return new RestApiConnectInfo
            {
                Name = GetSharedConnectionName(),
                BaseUrl = new EndpointBaseUrl().GetHostUrl(_IsAsync),
                AuthenticationInfo = new OAuthTokenParam
                {
                    ApiSecuritySchemeType = ApiSecuritySchemeType.OAuth2,
                    ProvideTokenManually = true,
                    Token = new Token
                    {
                        AccessToken = new EncryptedString
                        {
                            Value = JaldaLinContext.AuthToken
                        }
                    }
                }
            };
        }
        /// <summary>
        /// The name depends only on the mode, so every connection built in the same mode shares one
        /// name.
        /// </summary>
        private string GetSharedConnectionName()
        {
            if (_IsAsync)
                return "AsyncTestFlowConnection";
            else
                return "SyncTestFlowConnection";
        }
    }
}
