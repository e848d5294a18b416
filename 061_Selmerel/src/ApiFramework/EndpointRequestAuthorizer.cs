/*
 * Authorization step for URL endpoints, skipped entirely when the authenticator marked the request
 * as no-auth. IsAuthorized first rejects a context whose access-token claim names a missing or
 * inactive token. It then asks for the user's permission on the request path prefixed with the
 * resource type and hands that to IsPermitted. Without an authorized permission, the request can
 * still pass if the user is the endpoint's deployer, compared case-insensitively. Subclasses
 * change the prefix and the permission rule.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.DataTransfer.REST.REST_Flows;
using static Selmerel.Localization.Localizable;
using Selmerel.DataContracts;
using Selmerel.Oql.MessageQueue;
using Selmerel.Transfer.Server;

namespace Selmerel.ApiFramework
{
    class EndpointRequestAuthorizer : EndpointRequestPreprocessorBase
    {
        public override async Task<EndpointResult> Process(HttpRequestQueueMessage httpRequestQueueMessage,
             PreprocessorContext info)
        {
            EndpointResult result = new();

            if (info.IsNoAuth)
            {
                return result;
            }

            result = IsAuthorized(httpRequestQueueMessage.GetObject<SerializableHttpContext>(info.Host), info);

            return await Task.FromResult(result);
        }

        private EndpointResult IsDeployer(SerializableHttpContext context, PreprocessorContext info, User user)
        {
            EndpointResult result = new EndpointResult();

            var resource = info.GetResource(context, string.Empty);

            var name = ((TransferServer)Host)
                .GetDeployerName(context.Request.Method, resource, info.IsAsyncRequest);

            // A missing deployer name or an unknown user yields not-found rather than
            // unauthorized.
            if (string.IsNullOrWhiteSpace(name) || user is null)
            {
                result.SetNotFound();
                return result;
            }

            return IsOwner(user, result, name);
        }

        private static EndpointResult IsOwner(User user, EndpointResult result, string ownerName)
        {
            // Both names are lowercased, so "Admin" and "admin" count as the same owner.
            if (ownerName.ToLower() != user.Name.ToLower())
            {
                result.SetUnAuthorized();
            }

            return result;
        }

        private EndpointResult AccessTokenStatus(SerializableHttpContext context, EndpointResult result)
        {
            if (!IsValidAccessToken(context))
            {
                result.SetUnAuthorized();
                result.Content = Messages.AccessTokenIsInvalid.Text;
            }

            return result;
        }

        private bool IsValidAccessToken(SerializableHttpContext context)
        {
            string accessTokenId = context.UserClaims.FirstOrDefault(i => i.Type == "AccessTokenId")?.Value;

            if (string.IsNullOrWhiteSpace(accessTokenId))
            {
                // A context with no AccessTokenId claim passes; only a claim naming an absent or
                // inactive token fails.
                return true;
            }

            // The claim value is parsed as a double and truncated to long, so "17" and "17.0" both
            // look up token 17.
            var response = Auth.GetAccessToken((long)Convert.ToDouble(accessTokenId));

            return response.Result is not null && response.Result.IsActive;
        }

        private EndpointResult IsAuthorized(SerializableHttpContext context, PreprocessorContext info)
        {
            EndpointResult result = new();

            var user = Auth.GetUser(context.UserName);

            if (!AccessTokenStatus(context, result).CanMoveNext)
            {
                return result;
            }

            // For request path /orders the key is the resource type's description followed by
            // "://orders". Permissions are looked up by that key together with the HTTP method.
            var uriWithType = GetPathPrefix() + ":/" + context.Request.Path;

            ResourcePermission? permission = GetUserPermission();

            return IsPermitted(context, info, user, permission);

            ResourcePermission? GetUserPermission()
            {
                // Missing or locked-out users get no lookup, and the null permission sends them
                // down the deployer path in IsPermitted.
                return !IsAnonymous()
                    ? Auth.GetResourcePermission(user.Id, uriWithType, context.Request.Method)
                    : null;
            }

            bool IsAnonymous()
            {
                return user is null || user.IsLockedOut;
            }
        }

        /// <summary>
        /// Virtual so the file-action authorizer can replace the deployer fallback with its own
        /// outcomes.
        /// </summary>
        protected virtual EndpointResult IsPermitted(SerializableHttpContext context, PreprocessorContext info, User user,
            ResourcePermission permission)
        {
            EndpointResult result = new();

            if (permission == null || !permission.IsAuthorized)
            {
                return IsDeployer(context, info, user);
            }

            return result;
        }

        protected virtual string GetPathPrefix()
        {
            return SecurableResourceType.Url.GetDescription<SecurableResourceType>();
        }

        public EndpointRequestAuthorizer(IServerComponentHost host) : base(host)
        {
        }
    }
}
