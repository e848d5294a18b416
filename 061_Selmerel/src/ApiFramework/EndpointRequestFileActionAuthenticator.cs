/*
 * Authenticator for file actions that skips the endpoint runtime lookup. Any request not already
 * authenticated gets a not-authenticated result, because the runtime info it supplies never allows
 * no-auth access.
 */
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Server;

namespace Selmerel.ApiFramework
{
    internal class EndpointRequestFileActionAuthenticator : EndpointRequestAuthenticator
    {
        protected override EndpointRuntimeInfo GetRuntimeInfo(SerializableHttpContext context, PreprocessorContext info)
        {
            return new EndpointRuntimeInfo
            {
                RequiresNoAuth = false,
            };
        }

        public EndpointRequestFileActionAuthenticator(IServerComponentHost host) : base(host)
        {
        }
    }
}
