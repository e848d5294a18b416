/*
 * Decides whether the requesting user may call the agent service named by the request. Process
 * reads the serialized HTTP context from the queue message, and IsAuthorized resolves the service
 * name through the preprocessor context. HasAccess then looks up the user and asks
 * VerifyPermission, which checks that user's permission for the agent. A blank service name gives
 * a null-service result. A missing or locked-out user, a missing permission or one that is not
 * authorized gives an unauthorized result; otherwise the default result comes back unchanged.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.DataContracts;
using Selmerel.Oql.MessageQueue;
using Selmerel.DataTransfer.REST.REST_Flows;

namespace Selmerel.ApiFramework
{
    public class EndpointAgentAuthorizer : EndpointRequestPreprocessorBase
    {
        public override async Task<EndpointResult> Process(HttpRequestQueueMessage httpRequestQueueMessage,
            PreprocessorContext info)
        {
            var context = httpRequestQueueMessage.GetObject<SerializableHttpContext>(info.Host);

            // The check is synchronous; Task.FromResult only wraps it to fit the async Process
            // signature.
            return await Task.FromResult(IsAuthorized(context, info));
        }

        private EndpointResult IsAuthorized(SerializableHttpContext context, PreprocessorContext info)
        {
            EndpointResult result = new();

            string serviceName = info.GetServiceName(context);

            if (string.IsNullOrWhiteSpace(serviceName))
            {
                result.SetNullService();
                return result;
            }

            return HasAccess(context, result, serviceName);
        }

        private EndpointResult HasAccess(SerializableHttpContext context, EndpointResult result, string agent)
        {
            var user = Auth.GetUser(context.UserName);

            if (!VerifyPermission(user, agent))
            {
                result.SetUnAuthorized();
            }

            return result;
        }

        private bool VerifyPermission(User user, string serviceName)
        {
            if (IsAnonymous(user))
            {
                return false;
            }

            var permission = Auth.GetAgentPermission(user, serviceName);
            return permission != null && permission.IsAuthorized;
        }

        private bool IsAnonymous(User user)
        {
            return user is null || user.IsLockedOut;
        }

        public EndpointAgentAuthorizer(IServerComponentHost host) : base(host)
        {
        }
    }
}
