/*
 * Authorization handler that grants its requirement only while the multitenant tenant database
 * info is missing or flagged as not set.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.ApiFramework.Authorization
{
    public class MultitenancyRequirementHandler : AuthorizationHandler<MultitenancyRequirement>
    {
        private readonly IHttpContextAccessor _ContextAccessor;


        public MultitenancyRequirementHandler(IHttpContextAccessor contextAccessor)
        {
            _ContextAccessor = contextAccessor;
        }
        protected override async Task HandleRequirementAsync(
                AuthorizationHandlerContext context,
                MultitenancyRequirement requirement)
        {
            // Once the repository is configured, the method returns without Succeed or Fail, so
            // this handler does not grant the requirement in that state.
            if (!IsRepositoryAvailable())
            {
                // repository is not configured yet, so the api call is allowed to succeed

                context.Succeed(requirement);
                return;
            }
        }

        // this function returns true if repository is already configured
        private bool IsRepositoryAvailable()
        {
            // The null-conditional covers a missing config; a null TenantDbInfo and one flagged
            // IsNotSet both count as unavailable.
            var result = JaldaLinContext.MultitenantConfig?.TenantDbInfo != null && !JaldaLinContext.MultitenantConfig.TenantDbInfo.IsNotSet;
            return result;
        }
    }
}
