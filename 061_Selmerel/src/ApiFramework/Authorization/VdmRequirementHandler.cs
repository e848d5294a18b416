/*
 * Authorization handler that limits access to a named model to the users the transfer server's
 * authorization component lists for it. Monolith Platform requests, requests while the server is
 * missing or not Running, and users in the Service.Access role all pass unchecked. The user name
 * comes from Basic credentials or from the name claim of an authenticated identity, and super
 * users of the server skip the model check. The local function then looks for a databaseName in
 * the query string or route values. If one is present, the user must be among that model's users.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Filters;
using System;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;

namespace Selmerel.ApiFramework.Authorization
{
    public class VdmRequirementHandler : AuthorizationHandler<VdmRequirement>
    {
        private readonly IHttpContextAccessor _ContextAccessor;
        private readonly IApiServiceDifferentiator _Differentiator;
        private readonly TransferServer Server;

        public VdmRequirementHandler(IHttpContextAccessor contextAccessor, IProvidesHost tenantService, IApiServiceDifferentiator differentiator)
        {
            _ContextAccessor = contextAccessor;
            _Differentiator = differentiator;
            if (differentiator.GetServiceType() != ApiService.Platform) 
                Server = tenantService.GetCurrentServer() as TransferServer;
        }

        public IAuthorizationServer Auth => Server?.Auth;

        private const string AdmQueryParam = "databaseName";
        private const string AdmIdParam = "id";
        private const string AUTH_PARAM = "Authorization";
        private const string BASIC_PARAM = "Basic";
        private const string ISO_PARAM = "iso-8859-1";

        protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, VdmRequirement requirement)
        {
            var httpContext = _ContextAccessor.HttpContext;

            void CheckAccessPrivileges(string username)
            {
                // Route values exist only when the resource is an MVC AuthorizationFilterContext;
                // otherwise only the query string can supply the model name.
                var routeValues = (context.Resource as AuthorizationFilterContext)?.RouteData?.Values;
                var databaseNameExistsInRouteData = routeValues?.ContainsKey(AdmQueryParam) ?? false;
                // A route id of 0 marks a new object and skips the model check; int.Parse throws
                // if the id is not numeric.
                var isNewAuthenticationModelObject = routeValues?.ContainsKey(AdmIdParam) == true && int.Parse(routeValues[AdmIdParam].ToString()) == 0; // new AuthenticationModel object

                // Requests with no databaseName anywhere, or with id 0, skip this block and
                // succeed at the end of the function.
                if ((httpContext.Request.Query?.ContainsKey(AdmQueryParam) == true || databaseNameExistsInRouteData) && !isNewAuthenticationModelObject)
                {
                    // when queryParam is specified in query string (i.e. in qry=exe or qry=count or in rollback request), we look at querystring, else we look at routeData
                    var routeDataModelName = routeValues?[AdmQueryParam]?.ToString();
                    // A missing query key yields an empty string, so the route value is used
                    // instead: with no query value and route databaseName "Sales", "Sales" is
                    // checked.
                    var modelName = httpContext.Request.Query[AdmQueryParam].ToString();


                    if (IsAuthorized(string.IsNullOrWhiteSpace(modelName) ? routeDataModelName : modelName, username))
                    {
                        context.Succeed(requirement);
                        return;
                    }
                    throw new SelmerelApiUnauthorizedException("You are not authorized to perform this action.");
                }
                context.Succeed(requirement);
            }

            string header = httpContext.Request.Headers[AUTH_PARAM];
            
            
            if (JaldaLinContext.RunMonolithServer && _Differentiator.GetServiceType() == ApiService.Platform)
            {
                context.Succeed(requirement);
            }
            else if (Server?.Status != ServerMonitoringStatus.Running || httpContext?.User?.IsInRole("Service.Access") == true)
            {
                
                context.Succeed(requirement);
            }
            else if (header != null && header.StartsWith(BASIC_PARAM))
            {
                // Skips "Basic" plus the following space, six characters in all.
                var token = header.Substring(BASIC_PARAM.Length + 1).Trim();
                var credString = System.Text.Encoding.GetEncoding(ISO_PARAM).GetString(Convert.FromBase64String(token));
                var separator = credString.IndexOf(':');

                // Only the text before the first colon is used, and it becomes the user name for
                // the model check.
                var username = credString.Substring(0, separator);
                CheckAccessPrivileges(username);
            }
            else if (httpContext.User.Identity.IsAuthenticated)
            {
                var username = httpContext.User.Claims.First(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name")
                            .Value;

                #region super user impersonation

                {
                    // Super users of this server succeed and return before the model check.
                    if (Auth.GetUser(username).IsSuperUser(Server))
                    {
                        context.Succeed(requirement);
                        return Task.CompletedTask;
                    }
                }

                #endregion super user impersonation

                CheckAccessPrivileges(username);

            }
            else
            {
                throw new SelmerelApiUnauthorizedException("Please login to perform this action.");
            }
            

            return Task.CompletedTask;
        }

        private bool IsAuthorized(string modelName, string userName)
        {
            if (string.IsNullOrWhiteSpace(modelName)) return false;
            // A blank model name is denied; otherwise the user must appear in the model's user
            // list, and a missing model or list also denies.
            return Auth.GetVdm(modelName)?.GetUsers()?.Contains(userName) == true;

        }
    }

}
