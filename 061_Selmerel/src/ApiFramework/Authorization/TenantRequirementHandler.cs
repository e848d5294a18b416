/*
 * Authorization handler that ties a request to the tenant the host is currently serving. Monolith
 * Platform requests pass, and so do requests while a resolved server is not Running. An
 * authenticated user passes unless a non-empty Tenant claim names a different tenant.
 * Unauthenticated requests pass only on the data-processing server, and only for calls that
 * PubExtensionMethods.IsNoAuthApiCall accepts; all others get an unauthorized exception.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;
using Selmerel.Transfer;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ApiFramework.Authorization
{
    public class TenantRequirementHandler : AuthorizationHandler<TenantRequirement>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IProvidesHost _tenantService;
        private readonly IServerComponentHost _server;
        private readonly IApiServiceDifferentiator _differentiator;

        public TenantRequirementHandler(IHttpContextAccessor httpContextAccessor, IProvidesHost tenantService, IApiServiceDifferentiator differentiator)
        {
            _httpContextAccessor = httpContextAccessor;
            _tenantService = tenantService;
            _differentiator = differentiator;


            // _server is kept as the general host interface and is not narrowed to a
            // TransferServer.
            if (_differentiator.GetServiceType() != ApiService.Platform) 
                _server = _tenantService.GetCurrentServer();
        }

        protected override Task HandleRequirementAsync(
            AuthorizationHandlerContext context,
            TenantRequirement requirement)
        {

            var httpContext = _httpContextAccessor.HttpContext;
            var serviceType = _differentiator.GetServiceType();
            
            if (JaldaLinContext.RunMonolithServer && serviceType == ApiService.Platform)
            {
                context.Succeed(requirement);
            }
            else if (_server != null && _server.Status != ServerMonitoringStatus.Running)
            {
                context.Succeed(requirement);
            }
            else if (httpContext?.User.Identity?.IsAuthenticated == true)
            {
                var tenantClaim = httpContext.User.Claims.FirstOrDefault(c => c.Type == "Tenant");
                // A missing or empty Tenant claim is accepted; only a claim naming a tenant other
                // than GetCurrentTenantName is rejected.
                if (!string.IsNullOrEmpty(tenantClaim?.Value) && tenantClaim.Value != _tenantService.GetCurrentTenantName())
                    throw new SelmerelApiUnauthorizedException(Strings.NotAuthorized);
            }
            else if (serviceType == ApiService.DataProcessingServer)
            {
                // The current server is fetched again for each request here, rather than reusing
                // _server.
                if (PubExtensionMethods.IsNoAuthApiCall(httpContext, _tenantService.GetCurrentServer()))
                {
                    context.Succeed(requirement);
                }

                else throw new SelmerelApiUnauthorizedException(Strings.NotAuthenticated);
            }
            else
            {
                throw new SelmerelApiUnauthorizedException(Strings.NotAuthenticated);
            }

            // This final Succeed is what grants the authenticated branch, which on its own only
            // throws on a tenant mismatch.
            context.Succeed(requirement);
            return Task.CompletedTask;
        }


    }
}
