/*
 * Authorization handler that admits a request in one of two ways: HTTP Basic credentials checked
 * against the user store and a per-URL permission, or an already authenticated Bearer identity.
 * The constructor resolves the host's transfer server except for the Platform service. All checks
 * are skipped in monolith mode on Platform, or when that server is not Running. For Basic headers
 * the handler verifies the password and asks the server's authorization component for the user's
 * permission on the request path and method. It then records the user and permission in the
 * request's UserInfo.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Microsoft.Net.Http.Headers;
using System;
using System.Text;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Selmerel.Transfer;
using Selmerel.ApiFramework.Services;

namespace Selmerel.ApiFramework.Authorization
{
    public class BasicAuthRequirementHandler : AuthorizationHandler<BasicAuthRequirement>
    {
        private readonly AUserManager _selmerelUserManager;
        private readonly IHttpContextAccessor _ContextAccessor;
        private readonly IJwtFactory _jwtFactory;
        private readonly JwtIssuerOptions _jwtOptions;
        private readonly IApiServiceDifferentiator _Differentiator;
        private readonly TransferServer Server;

        /// <summary>
        /// Server is resolved once per handler instance; it stays null for the Platform service, or
        /// when the current server is not a TransferServer.
        /// </summary>
        public BasicAuthRequirementHandler(IHttpContextAccessor contextAccessor, AUserManager selmerelUserManager, IJwtFactory jwtFactory,
            IOptions<JwtIssuerOptions> jwtOptions, IProvidesHost tenantService, IApiServiceDifferentiator differentiator)
        {
            _selmerelUserManager = selmerelUserManager;
            _jwtFactory = jwtFactory;
            _jwtOptions = jwtOptions.Value;
            _ContextAccessor = contextAccessor;
            _Differentiator = differentiator;

            if (differentiator.GetServiceType() != ApiService.Platform) 
                Server = tenantService.GetCurrentServer() as TransferServer;
        }

        /// <summary>
        /// Null whenever Server is null; GetPermission only runs after the Running check, which
        /// needs a non-null Server.
        /// </summary>
        public IAuthorizationServer Auth => Server?.Auth;

        protected override async Task HandleRequirementAsync(
                AuthorizationHandlerContext context,
                BasicAuthRequirement requirement)
        {
            var httpContext = _ContextAccessor.HttpContext;
            // An absent header indexes to empty StringValues, which converts to a null string, so
            // the null checks below cover a missing header.
            string header = httpContext.Request.Headers[HeaderNames.Authorization];
            var isAuthenticated = httpContext.User.Identity.IsAuthenticated;
            
            // Monolith mode on the Platform service grants the requirement with no credential
            // check.
            if (JaldaLinContext.RunMonolithServer && _Differentiator.GetServiceType() == ApiService.Platform)
            {
                context.Succeed(requirement);
            }
            else if (Server?.Status != ServerMonitoringStatus.Running) // as long as the server is monitoring, we are available to perform authorization checks
            {
                context.Succeed(requirement);
            }
            else if (header != null && header.StartsWith("Basic"))
            {
                // Skips the six characters of "Basic " and trims the rest to leave the Base64
                // payload.
                var token = header.Substring("Basic ".Length).Trim();
                // Basic credentials decode from Base64 as Latin-1 text of the form user:password.
                var credString = Encoding.GetEncoding("iso-8859-1").GetString(Convert.FromBase64String(token));
                var separator = credString.IndexOf(':');

                // The split is at the first colon, so the password may contain colons:
                // "user1:pa:ss" gives separator 5, user name "user1" and password "pa:ss".
                var username = credString.Substring(0, separator);
                var passwordOnly = credString.Substring(separator + 1);
                // Applies the same checks as the account controller: empty input, lookup by email
                // or name, lock state, then password.
                var id = await GetClaimsIdentity(username, passwordOnly);
                if (id.Item1 == null)
                {
                    throw new SelmerelApiBadRequestException("Unable to login with the provided credentials.");
                }
                // The permission is looked up by the decoded user name, not by the claims
                // identity.
                var permission = await GetPermission(httpContext.Request.Path, httpContext.Request.Method, username);

                
                if (IsAuthorized(permission))
                {
                    // Fills the instance the request's services return for IUserInfo; the cast
                    // requires that instance to be a UserInfo.
                    var userInfo = (UserInfo)httpContext.RequestServices.GetService(typeof(IUserInfo));
                    userInfo.UserName = username;
                    userInfo.Permission = permission;
                    context.Succeed(requirement);

                    
                }
                else
                {
                    throw new SelmerelApiUnauthorizedException("You are not authorized to perform this action.");
                }

                context.Succeed(requirement);
            }
            else if(header != null && header.StartsWith("Bearer"))
            {
                // Bearer tokens are not parsed here; the handler only checks that earlier
                // authentication marked the user as authenticated.
                if (!isAuthenticated)
                    throw new SelmerelApiUnauthorizedException("Please login to perform this action.");
                context.Succeed(requirement);
            }

            // A request on a running server with neither a Basic nor a Bearer header reaches here
            // without Succeed, so this handler leaves the requirement unmet.
            await Task.CompletedTask;
        }
        /// <summary>
        /// The resource key joins the Url resource type's description, ":/" and the path; path
        /// /api/items becomes "&lt;Url description&gt;://api/items".
        /// </summary>
        private async Task<ResourcePermission> GetPermission(string uri, string method, string username)
        {
            var user = await _selmerelUserManager.FindByNameAsync(username);
            var resourceUri = $"{ SecurableResourceType.Url.GetDescription()}:/{uri}";
            // Unknown or locked-out users get a null permission, which IsAuthorized treats as
            // denied.
            return (user is null || user.IsLockedOut) ? null : Auth.GetResourcePermission(user.Id, resourceUri, method);
        }
        private bool IsAuthorized(ResourcePermission permission)
        {
            return permission != null && permission.IsAuthorized;
        }

        /// <summary>
        /// Mirrors AccountControllerBase.GetClaimsIdentity through the non-generic user manager; a
        /// null identity means the credentials were rejected.
        /// </summary>
        private async Task<(System.Security.Claims.ClaimsIdentity, User)> GetClaimsIdentity(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
                return await Task.FromResult<(System.Security.Claims.ClaimsIdentity, User)>((null, null));

            var user = userName.IsValidEmail() ? await _selmerelUserManager.FindByEmailAsync(userName) : await _selmerelUserManager.FindByNameAsync(userName);

            if (user is null || user.IsLockedOut)
                return await Task.FromResult<(System.Security.Claims.ClaimsIdentity, User)>((null, null));

            if (await _selmerelUserManager.CheckPasswordAsync(user, password))
            {
                return await Task.FromResult<(System.Security.Claims.ClaimsIdentity, User)>((_jwtFactory.GenerateClaimsIdentity(user.UserName, user.Id.ToString(), user.EmailAddress), user));
            }

            // Credentials are invalid, or account doesn't exist
            return await Task.FromResult<(System.Security.Claims.ClaimsIdentity, User)>((null, null));
        }
    }
}
