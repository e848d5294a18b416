/*
 * Authentication step of the preprocessor chain. An already authenticated context passes with the
 * default result. Otherwise the endpoint runtime for the request's method and resource is looked
 * up, and a missing runtime gives not-found. An endpoint that needs no authentication lets the
 * request through with IsNoAuth set on the context; anything else gives not-authenticated.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Transfer.Server;
using Selmerel.Oql.MessageQueue;

namespace Selmerel.ApiFramework
{
    internal class EndpointRequestAuthenticator : EndpointRequestPreprocessorBase
    {
        public override async Task<EndpointResult> Process(HttpRequestQueueMessage queueMessage,
            PreprocessorContext info)
        {
            EndpointResult result = new();

            var context = queueMessage.GetObject<SerializableHttpContext>(info.Host);
            if (context.IsAuthenticated)
            {
                return result;
            }

            var epInfo = GetRuntimeInfo(context, info);

            SetResult();

            return await Task.FromResult(result);

            void SetResult()
            {
                if (epInfo is null)
                {
                    result.SetNotFound();
                    return;
                }

                if (epInfo.RequiresNoAuth)
                {
                    // IsNoAuth makes the later EndpointRequestAuthorizer step return without any
                    // checks for this request.
                    info.IsNoAuth = epInfo.RequiresNoAuth;
                    return;
                }

                result.SetNotAuthenticated();
            }
        }

        /// <summary>
        /// Virtual so subclasses can supply the runtime info; the file-action authenticator returns
        /// one that always requires authentication.
        /// </summary>
        protected virtual EndpointRuntimeInfo GetRuntimeInfo(SerializableHttpContext context, PreprocessorContext info)
        {
            var resource = info.GetResource(context, string.Empty);

            return ((TransferServer)Host).GetEndpointRuntime(context.Request.Method, resource, info.IsAsyncRequest);
        }

        public EndpointRequestAuthenticator(IServerComponentHost host) : base(host)
        {
        }
    }
}
