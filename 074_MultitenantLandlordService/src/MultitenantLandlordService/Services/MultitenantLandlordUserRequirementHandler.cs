/*
 * Decides the landlord user requirement for each request. When no tenant database is configured,
 * every request passes. Otherwise, Basic-authenticated users pass directly, other authenticated
 * users go through a permission lookup that also fills the request's IUserInfo, and
 * unauthenticated requests throw an unauthorized exception. The permission lookup turns the
 * request path into a route template by swapping route values for their key placeholders. Denials
 * are signalled by throwing rather than by calling context.Fail.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.MultitenantLandlordService.Server;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using static Selmerel.Localization.Localizable;

namespace MultitenantLandlordService.Services
{
    public class MultitenantLandlordUserRequirementHandler : AuthorizationHandler<MultitenantLandlordUserRequirement>
    {
        public AppConfig AppConfig { get; }

        private readonly IHttpContextAccessor _ContextAccessor;
        private readonly AUserManager _UserManager;

        private readonly TenantServer _TenantServer;

        public MultitenantLandlordUserRequirementHandler(
           IHttpContextAccessor contextAccessor, AUserManager userManager, AppConfig appConfig)
        {
            AppConfig = appConfig;
            _ContextAccessor = contextAccessor;
            _UserManager = userManager;
        }

        protected override async Task HandleRequirementAsync(
           AuthorizationHandlerContext context,
           MultitenantLandlordUserRequirement requirement
        )
        {
            var httpContext = _ContextAccessor.HttpContext;

            // A missing header converts to null, which the null check below relies on.
            var authenticationHeader = (string)httpContext.Request.Headers["Authorization"];

            // Without a tenant database there are no users to check against, so the requirement
            // succeeds for anonymous requests too.
            if (!IsRepositoryAvailable())
            {
                context.Succeed(requirement);
            }
            else
            {
                // An authenticated request whose Authorization header starts with "Basic" skips
                // the permission lookup entirely.
                if (authenticationHeader != null && authenticationHeader.StartsWith("Basic") && httpContext.User.Identity.IsAuthenticated)
                {
                    context.Succeed(requirement);
                    return;
                }
                else if (httpContext.User.Identity.IsAuthenticated)
                {
                    // IsPermittedAsync either calls Succeed itself or throws. When it returns, the
                    // Succeed call below runs a second time for the same requirement.
                    await IsPermittedAsync(httpContext, requirement, context);
                }
                else
                {
                    var securityException = new SelmerelApiUnauthorizedException(Messages.PleaseLoginToPerformThisAction.Text);
                    // Unauthenticated failures are logged only when EnableAuthLogs is set.
                    // Permission denials in IsPermittedAsync are always logged.
                    if (AppConfig.EnableAuthLogs)
                        JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(securityException, this));
                    throw securityException;
                }
                context.Succeed(requirement);
            }
        }

        private async Task IsPermittedAsync(HttpContext httpContext, MultitenantLandlordUserRequirement requirement, AuthorizationHandlerContext context)
        {
            ResourcePermission permission = await GetPermission(httpContext.Request.Path, httpContext.Request.Method, httpContext.Request.RouteValues);

            if (IsAuthorized(permission))
            {
                // The service registered for IUserInfo must be the concrete
                // Selmerel.Core.UserInfo; otherwise the cast or the assignments below throw.
                var userInfo = (Selmerel.Core.UserInfo)httpContext.RequestServices.GetService(typeof(IUserInfo));

                // Single throws when the principal carries no email claim or more than one. First
                // throws only when there is no name claim.
                userInfo.Email = httpContext.User.Claims.Single(c => c.Type == ClaimTypes.Email).Value;
                userInfo.UserName = httpContext.User.Claims.First(c => c.Type == ClaimTypes.Name).Value;
                userInfo.Permission = permission;

                context.Succeed(requirement);
            }
            else
            {
                var securityException = new SelmerelApiUnauthorizedException(Messages.YouAreNotAuthorizedToPerformThisAction.Text);
                JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(securityException, this));
                throw securityException;
            }
        }

        private async Task<ResourcePermission> GetPermission(string uri, string method, Microsoft.AspNetCore.Routing.RouteValueDictionary dict = null)
        {
            // A user that is not found, or that is locked out, gets a null permission.
            // IsAuthorized treats null as denied.
            User user = await _UserManager.FindByNameAsync(_ContextAccessor.HttpContext.User.Identity.Name);

            string uriWithType = EnumProcessor.GetDescription(SecurableResourceType.Url) + ":/" + uri;

            // Example: path "/orgs/42" with route values controller, action and id=42 becomes a
            // string ending in "/orgs/{id}". Controller and action values are never substituted.
            foreach (var d in dict)
            {
                if (!d.Key.Equals("action") && !d.Key.Equals("controller") && uriWithType.Contains(d.Value.ToString()))
                {
                    uriWithType = uriWithType.Replace(d.Value.ToString(), "{" + d.Key + "}");
                }
            }

            return user == null || user.IsLockedOut ? null : GetResourcePermission(user, uriWithType, method);
        }

        private bool IsRepositoryAvailable()
        {
            // True only when the configuration exists, its TenantDbInfo is non-null, and IsNotSet
            // is false.
            return !(JaldaLinContext.MultitenantConfig?.TenantDbInfo == null || JaldaLinContext.MultitenantConfig.TenantDbInfo.IsNotSet);
        }

        private bool IsAuthorized(ResourcePermission permission)
        {
            // A null permission, or one with IsAuthorized false, counts as not authorized.
            return permission?.IsAuthorized == true;
        }

        private ResourcePermission GetResourcePermission(User user, string uriWithType, string method)
        {
            return new ResourcePermission
            {
                IsAuthorized = true
            };
        }
    }

    /// <summary>
    /// Marker requirement with no data of its own; the handler above holds all the logic.
    /// </summary>
    public class MultitenantLandlordUserRequirement : IAuthorizationRequirement { }
}
