/*
 * Authorization handler that checks an authenticated user's permission on a connection, keyed by
 * the request path, through the transfer server's authorization component. Monolith Platform
 * requests pass unchecked, and so do requests made while the server is missing or not Running.
 * Otherwise an unauthenticated user or a missing permission raises an unauthorized exception. When
 * access is granted, the user's email, name and permission are copied from the claims into the
 * request's UserInfo.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;
using Selmerel.Transfer;

namespace Selmerel.ApiFramework.Authorization
{
    [Authorize(Policy = "SelmerelUserRequirement")]
    public class ConnectionRequirementHandler : AuthorizationHandler<ConnectionUserRequirement>
    {
        private readonly IHttpContextAccessor _ContextAccessor;
        private readonly IApiServiceDifferentiator _Differentiator;
        private readonly TransferServer Server;

        public ConnectionRequirementHandler(IHttpContextAccessor contextAccessor, IProvidesHost tenantService, IApiServiceDifferentiator differentiator)
        {
            _ContextAccessor = contextAccessor;
            _Differentiator = differentiator;

            // Server stays null for the Platform service or a non-TransferServer host, and Auth is
            // then null as well.
            if (differentiator.GetServiceType() != ApiService.Platform) 
                Server = tenantService.GetCurrentServer() as TransferServer;
        }

        public IAuthorizationServer Auth => Server?.Auth;

        protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, ConnectionUserRequirement requirement)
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
                // ExtractConnectionName returns its input unchanged, so the connection key is the
                // full request path.
                var uriWithoutAction = ExtractConnectionName((string)httpContext.Request.Path);
                var permission = GetPermission(uriWithoutAction);

                if (IsAuthorized(permission))
                {
                    var userInfo = (UserInfo)httpContext.RequestServices.GetService(typeof(IUserInfo));
                    // Single requires exactly one email claim and throws when there are none or
                    // several; First on the name claim throws only when that claim is absent.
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


            // Every branch that does not throw ends here, so the requirement is granted; where a
            // branch already called Succeed, this repeat has no further effect.
            context.Succeed(requirement);
            return Task.CompletedTask;
        }
        

        private string ExtractConnectionName(string resource)
        {
            var uriPath = new UriPath(resource);
            return resource;
        }

        private bool IsAuthorized(ResourcePermission permission)
        {
            return permission?.IsAuthorized ?? false;
        }

        private ResourcePermission GetPermission(string connectionName)
        {
            // The user name comes from the standard name claim, and the user record is then read
            // from the authorization component rather than a user manager.
            var username = _ContextAccessor.HttpContext.User.Claims
                           .First(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name")
                           .Value;

            var user = Auth.GetUser(username);
            // Missing or locked-out users get null, which IsAuthorized treats as denied.
            return (user is not null && !user.IsLockedOut) ? Auth.GetResourcePermissionForConnections(user.Id, connectionName) : null;

        }
    }
}
