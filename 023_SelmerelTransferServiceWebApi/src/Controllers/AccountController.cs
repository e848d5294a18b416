 /*
  * Serves the account endpoints under api/account: registration, password login that returns a
  * JWT, Google sign-in, password reset and email confirmation. Register, Login and GoogleLogin
  * first read the transfer server status from the static Startup.Bootstrap and refuse to run while
  * the cluster is not configured. Login resolves the account through GetClaimsIdentity, which
  * looks users up by email or name, rejects locked accounts and checks the password before
  * IJwtFactory builds the claims identity that Tokens.GenerateJwt signs. The Google flow is two
  * requests: GoogleLogin issues a challenge whose redirect points at GoogleLoginCallback, which
  * either creates and links a new account or signs in one already linked. ForgotPassword emails a
  * reset token that ResetPassword later consumes.
  */
 using System;
 using System.Linq;
 using System.Threading.Tasks;
 using Selmerel.Core;
 using Microsoft.AspNetCore.Authorization;
 using Microsoft.AspNetCore.Http;
 using Microsoft.AspNetCore.Identity;
 using System.Security.Claims;
 using Microsoft.AspNetCore.Mvc;
 using Microsoft.AspNetCore.Mvc.Rendering;
 using Microsoft.Extensions.Options;
 using Selmerel.TransferServiceWebApi.Extensions;
 using Selmerel.TransferServiceWebApi.Models;
 using Selmerel.TransferServiceWebApi.Services;
 using Selmerel.Localization;

namespace Selmerel.TransferServiceWebApi.Controllers
{
    /// <summary>
    /// The class-level policy applies to every action except those marked AllowAnonymous, which
    /// skip it.
    /// </summary>
    [Route("api/account")]
    [ApiController]
    [Authorize(Policy = "SelmerelUserRequirement")]
    public class AccountController : ApiControllerBase
    {
        private readonly AUserManager _selmerelUserManager;
        private readonly ASignInManager _signInManager;
        private readonly ARoleManager _roleManager;
        private readonly IEmailSender _emailSender;
        /// <summary>
        /// Scheme name used both to build the external authentication properties and to issue the
        /// challenge, so it must match the registered Google scheme.
        /// </summary>
        private const string GoogleProvider = "Google";
        private readonly IJwtFactory _jwtFactory;
        /// <summary>
        /// The options value is read once, when the controller is constructed.
        /// </summary>
        private readonly JwtIssuerOptions _jwtOptions;

        /// <summary>
        /// Re-evaluated on each access, so it reflects the status at request time.
        /// </summary>
        private bool ClusterConfigured =>
            Startup.Bootstrap.TransferServer.Status != ServerMonitoringStatus.NotConfigured;

        /// <summary>
        /// Passed to Url.Action as the controller route value, which takes the name without the
        /// "Controller" suffix.
        /// </summary>
        public static string ControllerName { get; } = "Account";

        public AccountController
            (AUserManager selmerelUserManager,
            ASignInManager signInManager,
            ARoleManager roleManager,
            IEmailSender emailSender,
            IJwtFactory jwtFactory,
            IOptions<JwtIssuerOptions> jwtOptions)
        {
            _selmerelUserManager = selmerelUserManager;
            _roleManager = roleManager;
            _signInManager = signInManager;
            _emailSender = emailSender;
            _jwtFactory = jwtFactory;
            _jwtOptions = jwtOptions.Value;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        private void ThrowIfClusterUnConfigured()
        {
            if (!ClusterConfigured)
            {
                throw new SelmerelApiNotFoundException("Please configure the cluster and try again.");
            }
        }

        [HttpPost("Register")]
        [AllowAnonymous]
        public async Task<IActionResult> Register([FromBody]RegisterModel model)
        {
            // Runs before model validation, so an unconfigured cluster wins over an invalid body.
            ThrowIfClusterUnConfigured();
            if (!ModelState.IsValid)
            {
                return BadRequest();
            }
            // EmailConfirmed is set directly, so no confirmation mail is needed, but IsLockedOut
            // makes GetClaimsIdentity reject this account until the flag is cleared.
            var user = new User
            {
                UserName = model.UserName,
                EmailAddress = model.Email,
                FirstName = model.FirstName,
                MiddleName = model.MiddleName,
                LastName = model.LastName,
                EmailConfirmed = true,
                IsLockedOut = true
            };

            var result = await _selmerelUserManager.CreateAsync(user, model.Password);
            if (result.Succeeded)
            {
                return Ok();
            }

            // Error descriptions are joined with no separator, so two messages run together in one
            // string.
            throw new CPException(string.Join("", result.Errors.Select(x => x.Description)));
        }

        [HttpPost("Login")]
        [AllowAnonymous]
        public async Task<IActionResult> Login([FromBody]LoginModel model)
        {
            ThrowIfClusterUnConfigured();
            if (!ModelState.IsValid)
            {
                return BadRequest();
            }

            // Identity is null for every kind of failure, so the single message below does not
            // reveal which check failed.
            var (identity, user) = await GetClaimsIdentity(model.User, model.Password);
            if (identity == null)
            {
                throw new SelmerelApiBadRequestException("Unable to login with the provided credentials.");
            }

            // The claim type URI is the value of ClaimTypes.Name; First throws
            // InvalidOperationException if the identity has no such claim.
            var jwt = await Tokens.GenerateJwt(identity, _jwtFactory, identity.Claims.First(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name").Value,
                _jwtOptions, user);
            return Ok(jwt);
        }

        /// <summary>
        /// Returns (null, null) for an empty name or password, an unknown user, a locked user or a
        /// wrong password.
        /// </summary>
        private async Task<(ClaimsIdentity Identity, User User)> GetClaimsIdentity(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                return await Task.FromResult<(ClaimsIdentity Identity, User User)>((null, null));
            }

            User user;
            // A value shaped like an email address is looked up by email; anything else is looked
            // up by user name.
            if (userName.IsValidEmail())
            {
                user = await _selmerelUserManager.FindByEmailAsync(userName);
            }
            else
            {
                user = await _selmerelUserManager.FindByNameAsync(userName);
            }
            // The lock check comes first, so a locked account never reaches CheckPasswordAsync.
            if (user == null || user.IsLockedOut)
            {
                return await Task.FromResult<(ClaimsIdentity Identity, User User)>((null, null));
            }

            var result = await _selmerelUserManager.CheckPasswordAsync(user, password);
            if (result)
            {
                return await Task.FromResult((_jwtFactory.GenerateClaimsIdentity(user.UserName, user.Id.ToString(), user.EmailAddress), user));
            }

            return await Task.FromResult<(ClaimsIdentity Identity, User User)>((null, null));
        }

        [HttpGet("GoogleLogin")]
        [AllowAnonymous]
        public IActionResult GoogleLogin()
        {
            ThrowIfClusterUnConfigured();
            if (!Startup.Bootstrap.ClusterSettings.AuthenticationSetup.GoogleApiInfo.Enabled)
            {
                return Forbid();
            }

            var redirectUrl = Url.Action(nameof(GoogleLoginCallback), ControllerName);

            // The null user id means no existing signed-in user is being linked.
            var properties = _signInManager.ConfigureExternalAuthenticationProperties(GoogleProvider, redirectUrl, null);
            return Challenge(properties, GoogleProvider);
        }

        [HttpGet("GoogleLoginCallback")]
        [AllowAnonymous]
        public async Task<IActionResult> GoogleLoginCallback(string remoteError = null)
        {
            // The provider reports its failures here; the redirect lands on AccessDenied, which
            // answers Forbid.
            if (remoteError != null)
            {
                return Redirect(Url.Action(nameof(AccessDenied), ControllerName));
            }

            // Re-checked because the callback can be called directly, without going through
            // GoogleLogin.
            if (!Startup.Bootstrap.ClusterSettings.AuthenticationSetup.GoogleApiInfo.Enabled)
            {
                return Forbid();
            }

            var info = await _signInManager.GetExternalLoginInfoAsync();
            if (info == null)
            {
                return BadRequest();
            }

            // The ?. operators guard only a null Principal or Claims; First still throws when no
            // email claim is present.
            var email = info.Principal?.Claims?.First(i => i.Type == ClaimTypes.Email)?.Value;

            var okResp = Ok();
            var user = new User()
            {
                UserName = email,
                EmailAddress = email,
                EmailConfirmed = true,
                IsLockedOut = true
            };

            // No password is set. On a first Google login this creates a locked account named by
            // the email and links the login; a duplicate name or email makes creation fail, and
            // the code falls through to the lookup below.
            var result = await _selmerelUserManager.CreateAsync(user);

            if (result.Succeeded)
            {
                result = await _selmerelUserManager.AddLoginAsync(user, info);
                if (result.Succeeded)
                {
                    return okResp;
                }
            }

            // Accounts created above stay locked, so a later Google login ends in Forbid here
            // until they are unlocked.
            var existingUser = await _selmerelUserManager.FindByLoginAsync(info.LoginProvider, info.ProviderKey);
            if (existingUser == null || existingUser.IsLockedOut)
            {
                return Forbid();
            }

            // The session cookie is not persistent, and two-factor checks are bypassed.
            var signInResult = await _signInManager.ExternalLoginSignInAsync(info.LoginProvider, info.ProviderKey, false, true);
            if (signInResult.Succeeded)
            {
                return okResp;
            }

            return Forbid();
        }

        [HttpPost("ForgotPassword")]
        [AllowAnonymous]
        public async Task<IActionResult> ForgotPassword([FromBody]ForgotPasswordModel model)
        {
            if (ModelState.IsValid)
            {
                var user = await _selmerelUserManager.FindByEmailAsync(model.Email);
                // Unknown or unconfirmed addresses get the same Ok as success, so the response
                // does not reveal whether an account exists.
                if (user == null || !await _selmerelUserManager.IsEmailConfirmedAsync(user))
                {
                    return Ok();
                }

                var code = await _selmerelUserManager.GeneratePasswordResetTokenAsync(user);

                var callbackUrl = Url.ResetPasswordCallbackLink(user.EmailAddress, code, Request.Scheme);
                await _emailSender.SendEmailAsync(model.Email, Localizable.Strings.ResetPassword,
                    $"Please reset your password by making a POST request with Email, ConfirmEmail and Password: <a href='{callbackUrl}'>link</a>");
                return Ok();
            }

            return View(model);
        }

        [HttpPost("ResetPassword")]
        [AllowAnonymous]
        public async Task<IActionResult> ResetPassword([FromBody]ResetPasswordModel model, string code)
        {
            if (!ModelState.IsValid)
            {
                return View(model);
            }
            var user = await _selmerelUserManager.FindByEmailAsync(model.Email);
            if (user == null)
            {
                // An unknown email answers Ok, the same as a successful reset.
                return Ok();
            }
            var result = await _selmerelUserManager.ResetPasswordAsync(user, code, model.Password);
            if (result.Succeeded)
            {
                return Ok();
            }
            return BadRequest();
        }

        [HttpGet("ConfirmEmail")]
        [AllowAnonymous]
        public async Task<IActionResult> ConfirmEmail(string email, string code)
        {
            if (email == null || code == null)
            {
                throw new SelmerelApiBadRequestException(
                    Localizable.Messages.ConfirmationCodeOrEmailNotProvidedPleaseContactTheAdministrator.Text);
            }

            var user = await _selmerelUserManager.FindByEmailAsync(email);
            if (user == null)
            {
                throw new SelmerelApiNotFoundException($"Unable to load user with email '{email}'.");
            }

            var result = await _selmerelUserManager.ConfirmEmailAsync(user, code);
            if (result.Succeeded)
            {
                return Ok();
            }

            // A token that fails confirmation answers 401 rather than 400.
            return Unauthorized();
        }

        [HttpGet("Logout")]
        [AllowAnonymous]
        public IActionResult Logout()
        {
            // Always answers 200 with true; nothing here changes the sign-in state.
            return Ok(true);
        }

        [HttpGet("AccessDenied")]
        [AllowAnonymous]
        public IActionResult AccessDenied()
        {
            return Forbid();
        }
    }
}
