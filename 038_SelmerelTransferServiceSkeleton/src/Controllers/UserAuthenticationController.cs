/*
 * Gets an authenticator for the requested provider, bound to the tenant service's current server,
 * and uses it either to list the users of its domain or to check whether the caller is authentic.
 * Both actions build the authenticator through UserAuthenticationBase.GetAuthenticator. The
 * listing turns any failure into a thrown SelmerelApiBadRequestException. The check turns failures
 * into a 400 result instead of throwing.
 */
using Selmerel.TransferServiceSkeleton.Services;
using Selmerel.Core;
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;
using Selmerel.Localization;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [ApiController]
    [Route("api")]
    public class UserAuthenticationController : ApiControllerBaseWithTenant
    {
        public UserAuthenticationController(
            IProvidesHost tenantService,
            ServiceProvider serviceProvider) : base(tenantService, serviceProvider) { }

        [HttpGet("GetAllUsersInActiveDirectory/{provider}")]
        public IEnumerable<string> GetAllUsersInActiveDirectory(UserAuthenticationProvider provider)
        {
            try
            {
                var authenticator = UserAuthenticationBase.GetAuthenticator(provider, TenantService.GetCurrentServer());

                return authenticator.GetAllUsersInDomain();
            }
            catch (Exception e)
            {
                // Only the message is carried over into the new exception.
                throw new Error_Handling.SelmerelApiBadRequestException(e.Message);
            }
        }

        [HttpGet("AuthenticateUser/{provider}")]
        public ActionResult<bool> AuthenticateUser(UserAuthenticationProvider provider)
        {
            try
            {
                var authenticator = UserAuthenticationBase.GetAuthenticator(provider, TenantService.GetCurrentServer());

                // A false check throws so that the catch-all below answers with the same localized
                // 400 as any other failure.
                if (!authenticator.IsAuthentic())
                    throw new SelmerelApiBadRequestException(Localizable.Messages.AuthenticationFailed.Text);
                
                return Ok(true);
            }
            catch (AzureAuthenticationNotConfigured e)
            {
                // The configuration exception itself becomes the 400 body, unlike every other
                // failure.
                return BadRequest(e);
            }
            catch
            {
                return BadRequest(new SelmerelApiBadRequestException(Localizable.Messages.AuthenticationFailed.Text));
            }
        }
    }
}
