/*
 * Enforces SelmerelUserRequirement through ASP.NET Core authorization. Some requests pass
 * outright: agent requests when RunMonolithServer is set, requests while the server is processing,
 * callers in the Service.Access role, and requests whose Authorization header starts with Basic.
 * Any other authenticated user needs a resource permission for the request path and method. That
 * permission comes from the tenant server's authorization service, and on success it fills the
 * scoped user info from the token's claims. Failures are optionally logged with a masked token and
 * then thrown.
 */
using Selmerel.Core;
using Selmerel.Events.ErrorEvents;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using System;
using System.Linq;
using System.Security.Claims;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.Core.Multitenancy;

namespace Selmerel.ApiFramework.Authorization;

/// <summary>
/// Empty marker requirement; all the checking happens in SelmerelUserRequirementHandler.
/// </summary>
public class SelmerelUserRequirement : IAuthorizationRequirement
{
}

public class SelmerelUserRequirementHandler : AuthorizationHandler<SelmerelUserRequirement>
{
    private readonly IHttpContextAccessor _ContextAccessor = null;
    private readonly AUserManager _UserManager;

    /// <summary>
    /// Set once at construction and left null for the agent service, so the status check and Auth
    /// below both see null there.
    /// </summary>
    private readonly TransferServer Server;
    private readonly IApiServiceDifferentiator _Differentiator;
    public AppConfig AppConfig { get; }


    public SelmerelUserRequirementHandler(IHttpContextAccessor contextAccessor, AUserManager userManager,
        IProvidesHost tenantService, IApiServiceDifferentiator differentiator, AppConfig appConfig)
    {
        AppConfig = appConfig;
        _ContextAccessor = contextAccessor;
        _Differentiator = differentiator;

        _UserManager = userManager;

        if (differentiator.GetServiceType() != ApiService.AgentService)
        {
            // Note: resolving per request will lead to circular dependency resolution issue. Requirement handler instantiates scoped IProvidesHost
            // and this in turn instantiates ComponentHost which then tries to resolve an IProvidesHost causing a circular dependency.
            Server = (TransferServer)tenantService.GetCurrentServer();
        }
    }

    /// <summary>
    /// Null whenever Server is null, so GetPermission then returns no permission, which counts as
    /// denied.
    /// </summary>
    public IAuthorizationServer Auth => Server?.Auth;

    protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context,
        SelmerelUserRequirement requirement)
    {
        var httpContext = _ContextAccessor.HttpContext;
        var authHeader = (string)httpContext.Request.Headers["Authorization"];

        if (JaldaLinContext.RunMonolithServer  && _Differentiator.GetServiceType() == ApiService.AgentService)
        {
            context.Succeed(requirement);
            return;
        }

        // Internal Monitoring Service or Comms Service
        if (Server?.Status == ServerMonitoringStatus.Processing ||
            (httpContext?.User?.IsInRole("Service.Access") ?? false))
        {
            context.Succeed(requirement);
            return;
        }

        // Basic Auth
        if (authHeader != null && authHeader.StartsWith("Basic"))
        {
            context.Succeed(requirement);
            return;
        }

        // Others with JWT token
        if (httpContext.User.Identity.IsAuthenticated)
        {
            var permission = await GetPermission(httpContext.Request.Path, httpContext.Request.Method,
                httpContext.Request.RouteValues);
            if (IsAuthorized(permission))
            {
                // Single throws if the email claim is missing or repeated, and First throws if no
                // name claim exists; neither exception is caught here.
                var userInfo = (UserInfo)httpContext.RequestServices.GetService(typeof(IUserInfo));
                //user's email
                userInfo.Email =
                    httpContext.User.Claims.Single(c =>
                        c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress").Value;
                //user's username which is callled as 'name' in jwtClaims aswell
                userInfo.UserName =
                    httpContext.User.Claims.First(c =>
                        c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name").Value;
                userInfo.Permission = permission;

                context.Succeed(requirement);
            }
            else
            {
                RaiseError(new SelmerelApiUnauthorizedException(Localizable.Messages.YouAreNotAuthorizedToPerformThisAction.Text), authHeader);
            }
        }
        else
        {
            // The status code is set before RaiseError throws, whereas the denied-permission
            // branch above sets none.
            httpContext.Response.StatusCode = 401;
            RaiseError(new SelmerelApiUnauthorizedException(Localizable.Messages.PleaseLoginToPerformThisAction.Text), authHeader);
        }

        // Only reached after the success branch, because both failure branches throw inside
        // RaiseError.
        context.Succeed(requirement);
    }

    private bool IsAuthorized(ResourcePermission permission)
    {
        return permission?.IsAuthorized ?? false;
    }

    private async Task<ResourcePermission> GetPermission(string uri, string method, RouteValueDictionary dict = null)
    {
        // Any exception, including one from a null route dictionary in the loop, becomes a null
        // permission that IsAuthorized treats as denied.
        try
        {
            var email = _ContextAccessor?.HttpContext?.User?.Identity?.Name;
            // Identity.Name may hold either an email or a user name, so its shape decides which
            // lookup runs.
            var user = email.IsValidEmail()
                ? await _UserManager.FindByEmailAsync(email)
                : await _UserManager.FindByNameAsync(email);

            var host = EnumProcessor.GetDescription(SecurableResourceType.Url) + ":/" + uri;

            foreach (var kvp in dict)
            {
                if (!kvp.Key.Equals("action") && !kvp.Key.Equals("controller") &&
                    host.Contains(kvp.Value.ToString()))
                {
                    // Example: uri /api/jobs/42 with route value id=42 gives the Url prefix plus
                    // ://api/jobs/42, which becomes ://api/jobs/{id}. The lookarounds match only a
                    // whole path segment, so 42 inside /x420 is left alone even though Contains
                    // matched.
                    host = Regex.Replace(host, "(?<=/)" + Regex.Escape(kvp.Value.ToString()) + "(?=/|$)",
                        "{" + kvp.Key + "}");
                }
            }

            // A missing or locked-out user gets no permission.
            return user == null || user.IsLockedOut
                ? null
                : Auth?.GetResourcePermission(user.Id, host, method);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Never returns: it logs only when EnableAuthLogs is on and then always throws the given
    /// error.
    /// </summary>
    private void RaiseError(ApiExceptionBase error, string token)
    {
        if (AppConfig.EnableAuthLogs)
        {
            var evt = new HandledExceptionEvent(new ErrorInfo(error) { AdditionalData = $"Token: {MaskToken(token)}" }, this);
            JaldaLinContext.EventManager.RaiseEvent(evt);
        }

        throw error;
    }

    private static string MaskToken(string token)
    {
        if (string.IsNullOrEmpty(token))
        {
            return token;
        }

        var separator = token.IndexOf(' ');
        // Example: "Bearer abc" becomes "Bearer ***", and a token with no space, or one starting
        // with a space, becomes "***".
        return separator > 0 ? token.Substring(0, separator) + " ***" : "***";
    }
}
