/*
 * Rewrites an authenticated principal so its Name claim holds the stored user name of the matching
 * application user. The constructor finds out which API service is running and, for SuperAdmin
 * with a current tenant, that tenant's server. TransformAsync uses these to decide whether to skip
 * the principal. Otherwise it looks the user up by email or name, caches the user in the HTTP
 * context items and returns a new principal.
 */
using System.Security.Claims;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Localization;
using Selmerel.Transfer;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;

namespace Selmerel.ApiFramework;

public class ClaimsTransformer : IClaimsTransformation
{
    private readonly AUserManager _userManager;
    private IServerComponentHost _server;
    private ApiService service;
    private readonly IHttpContextAccessor _httpContext;
    public ClaimsTransformer(
        AUserManager userManager,
        IProvidesHost tenantService,
        IApiServiceDifferentiator differentiator,
        IHttpContextAccessor httpContext)
    {
        // Any exception while resolving the service or the server is swallowed, and fields
        // assigned after the throw stay unset.
        try
        {
            _userManager = userManager;
            service = differentiator.GetServiceType();
            _httpContext = httpContext;
            if (service == ApiService.SuperAdmin && !string.IsNullOrEmpty(tenantService.GetCurrentTenantName()))
            {
                _server = tenantService.GetCurrentServer();
            }
        }
        catch
        {
        }
    }

    public async Task<ClaimsPrincipal> TransformAsync(ClaimsPrincipal principal)
    {
        if (!(principal.Identity?.IsAuthenticated ?? false))
            return principal;

        if ((service == ApiService.SuperAdmin && _server is null) || service == ApiService.DataAutoMETL)
            return principal;

        if (principal.Identity is not ClaimsIdentity identity)
            return principal;

        // Cloud deployments identify users by the email claim, and other deployments by the name
        // claim.
        string usernameOrEmail = JaldaLinContext.IsCloudDeployment
            ? principal.TryGetEmailClaimFirst()?.Value
            : principal.TryGetNameClaimFirst()?.Value;

        // When _server is null, both server checks are false, since a null compared with "is
        // false" gives false. Only a server that is known to be unavailable skips the lookup.
        if (string.IsNullOrEmpty(usernameOrEmail) || _server?.IsRepositoryWorking is false ||
            _server?.Status == ServerMonitoringStatus.RepositoryUnavailable)
            return principal;

        User user = usernameOrEmail.IsValidEmail()
            ? await _userManager.FindByEmailAsync(usernameOrEmail)
            : await _userManager.FindByNameAsync(usernameOrEmail);

        if (user is null)
        {
            var ex = new SelmerelApiForbiddenException(Localizable.Messages.UserNotFoundTenant.Text);
            JaldaLinContext.EventManager.RaiseEvent(
                    new HandledExceptionEvent(ex, this, "TransformAsync")
                );
            throw ex;
        }

        // TryAdd keeps any user already stored under this key for the current request.
        _httpContext?.HttpContext?.Items.TryAdd("Internal.User", user);

        var claims = identity.Claims
            .Where(c => c.Type != ClaimTypes.Name)
            .ToList();

        claims.Add(new Claim(
            ClaimTypes.Name,
            user.UserName));

        if (claims.All(c => c.Type != ClaimTypes.Email))
        {
            claims.Add(new Claim(
                ClaimTypes.Email,
                user.EmailAddress));
        }

        // Passing ClaimTypes.Name as the name claim type makes Identity.Name read the replaced
        // claim, whatever name claim type the incoming identity used.
        return new ClaimsPrincipal(
            new ClaimsIdentity(
                claims,
                identity.AuthenticationType,
                ClaimTypes.Name,          // IMPORTANT: align Name type
                identity.RoleClaimType));
    }
}
