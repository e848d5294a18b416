/*
 * Authorizes file actions with the URL authorizer's flow, but uses the File resource type as the
 * path prefix. No permission at all gives an unauthorized result, and a permission that is not
 * authorized gives not-permitted. Unlike the URL rule, there is no fallback to the deployer check.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.ApiFramework
{
    class EndpointFileActionAuthorizer :  EndpointRequestAuthorizer
    {
        protected override string GetPathPrefix()
        {
            return SecurableResourceType.File.GetDescription<SecurableResourceType>();
        }

        protected override EndpointResult IsPermitted(SerializableHttpContext context, PreprocessorContext info, User user,
            ResourcePermission permission)
        {
            EndpointResult result = new EndpointResult();

            if (permission == null)
            {
                result.SetUnAuthorized();
            }
            else if (!permission.IsAuthorized)
            {
                result.SetNotPermitted();
            }

            return result;
        }

        public EndpointFileActionAuthorizer(IServerComponentHost host) : base(host)
        {
        }
    }
}
