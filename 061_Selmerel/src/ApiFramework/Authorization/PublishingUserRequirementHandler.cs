/*
 * Authorization handler that lets an authenticated user through only when the transfer server's
 * authorization component grants that user the request's path and HTTP method. It shares the
 * bypasses of the other handlers: monolith Platform requests, and any request while the server is
 * missing or not Running, succeed unchecked. Granted requests copy the email, name and permission
 * into the request's UserInfo. Any other outcome ends in an unauthorized exception.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;
using Selmerel.Transfer;
using Selmerel.ApiFramework.Services;

namespace Selmerel.ApiFramework.Authorization
{
    public class PublishingUserRequirementHandler : AuthorizationHandler<PublishingUserRequirement>
    {
        private readonly IHttpContextAccessor _ContextAccessor;
        private readonly AUserManager _UserManager;
        private readonly IApiServiceDifferentiator _Differentiator;
        private readonly TransferServer Server;

        public PublishingUserRequirementHandler(IHttpContextAccessor contextAccessor, AUserManager userManager, IProvidesHost tenantService, IApiServiceDifferentiator differentiator)
        {
            _ContextAccessor = contextAccessor;
            _UserManager = userManager;
            _Differentiator = differentiator;

            // Server stays null for the Platform service, or when the current server is not a
            // TransferServer; Auth is then null too.
            if (differentiator.GetServiceType() != ApiService.Platform) 
                Server = tenantService.GetCurrentServer() as TransferServer;
        }

        private IAuthorizationServer Auth => Server?.Auth;

        protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, PublishingUserRequirement requirement)
        {
            var httpContext = _ContextAccessor.HttpContext;

            if (JaldaLinContext.RunMonolithServer && _Differentiator.GetServiceType() == ApiService.Platform)
            {
                context.Succeed(requirement);
            }
            else if (Server?.Status != ServerMonitoringStatus.Running) // as long as the server is running monitoring, we are available to perform authorization checks
            {
                context.Succeed(requirement);
            }
            else if (httpContext.User.Identity.IsAuthenticated)
            {
                // Both the raw path and the HTTP method go into the permission lookup.
                var permission = GetPermission((string)httpContext.Request.Path, httpContext.Request.Method);

                if (IsAuthorized(permission))
                {
                    var userInfo = (UserInfo)httpContext.RequestServices.GetService(typeof(IUserInfo));
                    // Exactly one email claim must be present, or Single throws; the name claim
                    // must exist for First.
                    userInfo.Email = httpContext.User.Claims
                              .Single(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress")
                              .Value;
                    userInfo.UserName = httpContext.User.Claims
                              .First(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name")
                              .Value;
                    userInfo.Permission = permission;

                    context.Succeed(requirement);
                }
                else
                {
                    throw new SelmerelApiUnauthorizedException(Strings.NotAuthorized);
                }
            }
            else
            {
                throw new SelmerelApiUnauthorizedException(Strings.NotAuthenticated);
            }


            // Reached only by branches that did not throw, so every non-throwing path grants the
            // requirement.
            context.Succeed(requirement);
            return Task.CompletedTask;
        }
        private bool IsAuthorized(ResourcePermission permission)
        {
            return permission?.IsAuthorized ?? false;
        }
        private ResourcePermission GetPermission(string uri, string method)
        {
            // The user is looked up by the identity's Name through the user manager, waiting for
            // the result.
            var user = _UserManager.FindByNameAsync(_ContextAccessor.HttpContext.User.Identity.Name).Result;
            // For path /api/items the key becomes "<Url description>://api/items".
            var resourceUri = $"{SecurableResourceType.Url.GetDescription()}:/{uri}";

            return (user is not null && !user.IsLockedOut) ? Auth.GetResourcePermission(user.Id, resourceUri, method) : null;
        }
    }
}
