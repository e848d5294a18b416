/*
 * Handles account actions for a tenant's client users: issuing a JWT to the signed-in user,
 * registration, email confirmation and password reset by emailed link. The class-level policies
 * require a Selmerel user, basic auth and a tenant, but every action except GenerateAccessToken
 * opts out with AllowAnonymous. Registration takes one of two paths depending on the caller.
 * Anonymous callers self-register with a password and get a confirm-email link. Authenticated
 * callers may create users of another platform, who get a change-password link built from a
 * password reset token. All links sit on the developer portal URL from the host's server profile,
 * and tokens read back from them have spaces turned into '+' before verification.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers;

[Authorize(Policy = "SelmerelUserRequirement")]
[Authorize(Policy = "BasicAuthRequirement")]
[Authorize(Policy = "TenantRequirement")]
[ApiController]
[Route("api/account")]
public class AuthPublicUserController : ApiControllerBaseWithTenant
{
    private readonly AUserManager _selmerelUserManager;
    private readonly IEmailSender _emailSender;
    private readonly IJwtFactory _jwtFactory;
    private readonly JwtIssuerOptions _jwtOptions;
    /// <summary>
    /// True unless the host reports its repository unavailable; RegisterClient refuses to create
    /// users while this is false.
    /// </summary>
    private bool ClusterConfigured => Host.Status != ServerMonitoringStatus.RepositoryUnavailable;

    public AuthPublicUserController(AUserManager selmerelUserManager, IEmailSender emailSender,
       IJwtFactory jwtFactory, IOptions<JwtIssuerOptions> jwtOptions,
        IProvidesHost tenantService, ServiceProvider serviceProvider)
        : base(tenantService, serviceProvider)
    {
        _selmerelUserManager = selmerelUserManager;
        _emailSender = emailSender;
        _jwtFactory = jwtFactory;
        _jwtOptions = jwtOptions.Value;
    }

    [HttpPost("GenerateAccessToken")]
    public async Task<IActionResult> AccessToken([FromBody] GenerateAccessTokenModel model)
    {
        // The user is found by the name of the identity that passed the class-level policies,
        // since this action has no AllowAnonymous.
        var user = _selmerelUserManager.FindByNameAsync(HttpContext?.User?.Identity?.Name).Result;

        ThrowIfUserIsNullorLockedOut(user);

        var identity = _jwtFactory.GenerateClaimsIdentity(user.UserName, user.Id.ToString(), user.EmailAddress);
        // The claims identity carries the user's name, id and email, while the token id and
        // expiration come from the request body.
        var jwt = await Tokens.GenerateJwt(Host,identity, _jwtFactory, user.UserName, model.AccessTokenId,model.Expiration, user);

        return Ok(jwt);
    }

    /// <summary>
    /// Verifies the password reset token sent through email and changes the password of the client
    /// </summary>
    [HttpPost("ResetClientPassword")]
    [AllowAnonymous]
    public async Task<IActionResult> VerifyClientPasswordResetTokenAndChangePassword([FromBody] ResetClientPasswordModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest();
        }

        var user = await _selmerelUserManager.FindByEmailAsync(model.Email);
        if (user == null)
        {
            // Unknown emails get the same invalid-email-or-OTP message that ForgotPasswordClient
            // uses.
            throw new TransferException(string.Format(Localizable.Messages.InvalidEmailOrOtp.Text, model.Email));
        }

        // The token arrives through a query string, where '+' reads as a space, so spaces are
        // turned back into '+' before verifying; a rejected token yields the link-expired error.
        if (!await _selmerelUserManager.VerifyPasswordResetTokenAsync(user, model.token.Replace(' ', '+')))
            throw new SelmerelApiBadRequestException(Localizable.Messages.LinkExpired.Text);

        var updatePasswordResult = await _selmerelUserManager.UpdatePasswordHashImp(user, model.Password, true);
        if (!updatePasswordResult.Succeeded)
        {
            // Password rule failures surface as a plain exception listing every error description,
            // joined by a comma and space.
            throw new Exception(string.Join(", ", updatePasswordResult.Errors.Select(x => x.Description)));
        }

        // Anonymous callers have no identity name, so UpdatedBy is usually null here.
        user.UpdatedBy = HttpContext?.User?.Identity?.Name;
        user.UpdateDtTm = DateTime.UtcNow;

        // Only server-console users get their email confirmed by a successful reset; users on
        // other platforms still need ConfirmEmail.
        if (user.Platform == Platform.SelmerelServerConsole)
        {
            user.EmailConfirmed = true;
        }

        await _selmerelUserManager.UpdateAsync(user);
        return Ok();
    }
    
    [HttpPost("ConfirmEmail")]
    [AllowAnonymous]
    public async Task<IActionResult> ConfirmEmail([FromBody] ConfirmEmailModel model)
    {
        // GetUser gives a bad request for a missing email or code and not found for an unknown
        // email, before the code itself is checked.
        var user = await GetUser(model.Email, model.Code);

        // Restores '+' characters that the query string turned into spaces, as in the reset
        // action.
        var result = await _selmerelUserManager.ConfirmEmailAsync(user, model.Code.Replace(' ', '+'));
        if (result.Succeeded)
        {
            user.EmailConfirmed = true;
            await _selmerelUserManager.UpdateAsync(user);
            return Ok();
        }

        // A failure with error descriptions becomes a bad request, with the descriptions
        // concatenated without a separator; a failure without any becomes 401.
        if (result.Errors.Count() != 0)
        {
            throw new SelmerelApiBadRequestException(string.Join("", result.Errors.Select(x => x.Description)));
        }
        
        return Unauthorized();
    }

    [HttpPost("RegisterClient")]
    [AllowAnonymous]
    public async Task<IActionResult> RegisterClient([FromBody] RegisterClientModel model)
    {
        // Cluster state and name/email uniqueness are checked before anything is built, and the
        // portal URL is resolved before creation, so a missing URL aborts with no user stored.
        ThrowIfClusterUnConfigured();
        ThrowIfUserNameOrEmailTaken(model.UserName, model.Email);
        var newUser = GetNewUser(model);

        string host = GetDeveloperPortalHostedUrl();
        
        // Anonymous callers always land here because GetNewUser forces DeveloperPortal for them;
        // the invite path ignores model.Password.
        if (newUser.Platform == Platform.DeveloperPortal)
        {
            await CreateUserSelfRegister(newUser, model.Password, host);
        }
        else
        {
            await CreateUserThroughEmailInvite(newUser, host);
        }

        return Ok();
    }
    
    [HttpPost("ForgotPasswordClient")]
    [AllowAnonymous]
    public async Task<IActionResult> ForgotPasswordClient([FromBody] ForgotPasswordModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest();
        }

        var user = await _selmerelUserManager.FindByEmailAsync(model.Email);
        // Unlike ActivationEmail, an unknown email here is reported as an error.
        if (user == null)
            throw new TransferException(string.Format(Localizable.Messages.InvalidEmailOrOtp.Text, model.Email));

        var token = await _selmerelUserManager.GeneratePasswordResetTokenAsync(user);

        var host = GetDeveloperPortalHostedUrl();
        // Neither value is escaped in the URL, which is why ResetClientPassword turns spaces back
        // into '+'.
        var resetPasswordUrl =
            $"{host}/change-password?email={user.EmailAddress}&token={token}";

        await _emailSender.SendEmailAsync(model.Email, Localizable.Messages.OtpEmailVerificationSubject_ResetPassword.Text, 
            string.Format(Localizable.Messages.OtpEmailVerificationHtmlBodyP0_ResetPassword.Text, resetPasswordUrl));

        return Ok();
    }
    
    [HttpPost("ActivationEmail")]
    [AllowAnonymous]
    public async Task<IActionResult> SendConfirmationEmail([FromBody] ForgotPasswordModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest();
        }

        var user = await _selmerelUserManager.FindByEmailAsync(model.Email);
        if (user == null)
        {
            // Unknown emails get the same 200 as known ones, so the response does not reveal
            // whether an account exists.
            return Ok();
        }

        // Lets a user whose registration link was lost or failed to send get a fresh confirmation
        // token.
        var token = await _selmerelUserManager.GenerateEmailConfirmationTokenAsync(user);
        var host = GetDeveloperPortalHostedUrl();

        // Function to send email confirmation
        await SendEmailConfirmationAsync(model.Email, token, host);

        return Ok();
    }

    private async Task CreateUserSelfRegister(User user, string password, string uri)
    {
        // CreateAsync with a password applies the password rules; on failure, every error
        // description is joined without a separator into a bad request.
        var result = await _selmerelUserManager.CreateAsync(user, password);
        if (result.Succeeded)
        {
            var token = await _selmerelUserManager.GenerateEmailConfirmationTokenAsync(user);
            // If sending fails, the user is already stored; ActivationEmail can send a new link.
            await SendEmailConfirmationAsync(user.EmailAddress, token, uri);
        }
        else
        {
            throw new SelmerelApiBadRequestException(string.Join("", result.Errors.Select(x=>x.Description)));
        }
    }

    /// <summary>
    /// Mails a confirm-email link on the given portal base URL. Any failure is rethrown as
    /// CPException, whose message joins the outer and inner messages with '-', e.g. "Send
    /// failed-Timeout".
    /// </summary>
    private async Task SendEmailConfirmationAsync(string emailAddress, string token, string uri)
    {
        try
        {
            var verifyUrl =
                $"{uri}/confirm-email?email={emailAddress}&token={token}";

        
            await _emailSender.SendEmailAsync(emailAddress, Localizable.Messages.EmailConfirmationSubject.Text,
                string.Format(Localizable.Messages.OtpEmailVerificationP0While_RegisteringClientUser.Text, verifyUrl));   
        }
        catch (Exception e)
        {
            throw new CPException(e.Message + "-" + e.InnerException?.Message);
        }
    }
    
    private async Task<User> GetUser(string email, string code)
    {
        if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(code))
        {
            throw new SelmerelApiBadRequestException(Localizable.Messages.ConfirmationCodeOrEmailNotProvidedPleaseContactTheAdministrator.Text);
        }

        var user = await _selmerelUserManager.FindByEmailAsync(email);

        if (user == null)
        {
            throw new SelmerelApiNotFoundException(string.Format(Localizable.Messages.UnableToLoadUserWithEmail_P0.Text, email));
        }
        return user;
    }

    /// <summary>
    /// Creates the user without a password and mails a change-password link carrying a password
    /// reset token, the kind VerifyClientPasswordResetTokenAndChangePassword accepts, so the
    /// invitee sets the first password there.
    /// </summary>
    private async Task CreateUserThroughEmailInvite(User user, string uri)
    {
        var result = await _selmerelUserManager.CreateAsync(user);
        if (result.Succeeded)
        {
            var token = await _selmerelUserManager.GeneratePasswordResetTokenAsync(user);
            try
            {
                var resetPasswordUrl =
                    $"{uri}/change-password?email={user.EmailAddress}&token={token}";
                
                await SendInvitationEmailAsync(user.EmailAddress, resetPasswordUrl);
            }
            catch (Exception e)
            {
                // Send failures become CPException as in SendEmailConfirmationAsync; the created
                // user is kept.
                throw new CPException(e.Message + "-" + e.InnerException?.Message);
            }
        }
        else
        {
            throw new SelmerelApiBadRequestException(string.Join("", result.Errors.Select(x=>x.Description)));
        }
    }

    private async Task SendInvitationEmailAsync(string recipientEmailAddress, string resetPasswordUrl)
    {
        var subject = Localizable.Messages.DeveloperPortalInvitationSubject.Text;
        // Reuses the registration confirmation body template, with the change-password link as its
        // argument.
        var message = string.Format(Localizable.Messages.OtpEmailVerificationP0While_RegisteringClientUser.Text, resetPasswordUrl);
        
        await _emailSender.SendEmailAsync(recipientEmailAddress, subject, message);
    }

    private User GetNewUser(RegisterClientModel model)
    {
        // Anything but a true IsAuthenticated counts as anonymous, including a missing HttpContext
        // or identity.
        var isAuthenticated = HttpContext?.User?.Identity?.IsAuthenticated == true;
        // Anonymous callers cannot choose the platform or API products; both come from the model
        // only for authenticated callers.
        var newUser = new User
        {
            UserName = model.UserName,
            FirstName = model.FirstName,
            MiddleName = model.MiddleName,
            LastName = model.LastName,
            EmailAddress = model.Email,
            EmailConfirmed = false,
            IsLockedOut = false,
            Platform = isAuthenticated ? model.Platform : Platform.DeveloperPortal
        };

        if (isAuthenticated)
        {
            newUser.APIProducts = model.APIProducts;
        }

        newUser.CreatedBy = HttpContext?.User?.Identity?.Name;
        newUser.CreateDtTm = DateTime.UtcNow;
        return newUser;
    }

    private string GetDeveloperPortalHostedUrl()
    {
        // Base for every emailed link; a null or empty value throws a plain exception asking for
        // the URL to be set in the server profile.
        var url = Host.ServerProfile.PublishingProperties.DeveloperPortalUrl;
        if (string.IsNullOrEmpty(url))
        {
            throw new Exception(Localizable.Messages.SetDeveloperPortalUriInServerProfile.Text);
        }
        return url;
    }

    private void ThrowIfClusterUnConfigured()
    {
        if (!ClusterConfigured)
        {
            throw new SelmerelApiNotFoundException(Localizable.Messages.PleaseConfigureTheClusterAndTryAgain.Text);
        }
    }

    private void ThrowIfUserNameOrEmailTaken(string UserName, string Email)
    {
        var users = _selmerelUserManager.Users;
        // The username is tested for plain equality, while the email below is compared after
        // upper-casing both sides, so "Ann@Mail" and "ann@mail" collide.
        if (users.Any(u => u.UserName == UserName))
        {
            throw new Exception(string.Format(Localizable.Messages.UserNameAlreadyInuseP0.Text, UserName));
        }

        if (users.Any(u => u.EmailAddress.ToUpper() == Email.ToUpper()))
        {
            throw new Exception(string.Format(Localizable.Messages.EmailAlreadyInuseP0.Text, Email));
        }
    }
    

    private void ThrowIfUserIsNullorLockedOut(User user)
    {
        if (user == null)
        {
            throw new SelmerelApiNotFoundException(Localizable.Messages.UserNotFound.Text);
        }
        
        // Locked-out users count as deactivated and get 401, distinct from the 404 for a missing
        // user.
        if (user.IsLockedOut)
        {
            throw new SelmerelApiUnauthorizedException(Localizable.Messages.ThisUserIsDeactivated.Text);
        }
    }
}
