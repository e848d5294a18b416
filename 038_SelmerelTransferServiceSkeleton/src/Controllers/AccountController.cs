/*
 * Exposes an HTTP account API for registration, sign-in, password reset, email change and password
 * change, guarded by three authorization policies that most actions lift with AllowAnonymous.
 * Registration and password login first check that the host's cluster is configured, then find the
 * user through the user manager by email or by user name. Login chooses a password check or a
 * directory-provider check, builds a claims identity and turns it into a token with the token
 * factory and issuer options. Password reset and email change each take several calls: one action
 * emails a token, and later actions verify or apply it for the same email.
 */
using System.Security.Claims;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers;

/// <summary>
/// These policies apply to every action without AllowAnonymous; in this controller only
/// ChangeEmail, ChangePassword and Logout lack it.
/// </summary>
[Authorize(Policy = "SelmerelUserRequirement")]
[Authorize(Policy = "BasicAuthRequirement")]
[Authorize(Policy = "TenantRequirement")]
[ApiController]
[Route("api/account")]
public class AccountController : ApiControllerBaseWithTenant
{
    /// <summary>
    /// The same scheme name goes into the external-login properties and into the challenge, so the
    /// two stay in step.
    /// </summary>
    private const string GoogleProvider = "Google";

    private readonly AUserManager _selmerelUserManager;
    private readonly IEmailSender _emailSender;
    private readonly IJwtFactory _jwtFactory;
    /// <summary>
    /// Unwrapped once from IOptions in the constructor and passed to token generation on each
    /// login.
    /// </summary>
    private readonly JwtIssuerOptions _jwtOptions;
    private readonly ASignInManager _signInManager;
    
    public AccountController(AUserManager selmerelUserManager, ASignInManager signInManager, IEmailSender emailSender,
    IJwtFactory jwtFactory, IOptions<JwtIssuerOptions> jwtOptions, IProvidesHost tenantService, ServiceProvider serviceProvider) 
    : base(tenantService, serviceProvider)
    {
        _selmerelUserManager = selmerelUserManager;
        _signInManager = signInManager;
        _emailSender = emailSender;
        _jwtFactory = jwtFactory;
        _jwtOptions = jwtOptions.Value;
    }

    /// <summary>
    /// False only when the host reports its repository as unavailable; any other status counts as
    /// configured.
    /// </summary>
    private bool ClusterConfigured => Host.Status != ServerMonitoringStatus.RepositoryUnavailable;
    /// <summary>
    /// Used with Url.Action to build return routes into this controller, such as the external-login
    /// callback and AccessDenied.
    /// </summary>
    public static string ControllerName => "Account";

    /// <summary>
    /// Called first by registration, login and the external-login start, so that they fail with a
    /// not-found error before touching the user store.
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = true)]
    void ThrowIfClusterUnConfigured()
    {
        if (!ClusterConfigured)
            throw new SelmerelApiNotFoundException(Messages.PleaseConfigureTheClusterAndTryAgain.Text);
    }

    /// <summary>
    /// Uniqueness failures come out of IsValidAndUnique as thrown exceptions; the BadRequest result
    /// covers only invalid model state.
    /// </summary>
    [HttpPost("Register")]
    [AllowAnonymous]
    public async Task<IActionResult> Register([FromBody] RegisterModel model)
    {
        if (!IsValidAndUnique(model))
            return BadRequest();

        var user = CreateUserForRegistration(model);

        // Identity errors are joined with no separator into one exception message, so the errors
        // 'A.' and 'B.' become 'A.B.'.
        var result = await _selmerelUserManager.CreateAsync(user, model.Password);

        if (result.Succeeded)
            return Ok();

        throw new CPException(string.Join("", result.Errors.Select(x => x.Description)));
    }
    
    /// <summary>
    /// Same flow as Register, but the user is created with no password; such a user signs in
    /// through LoginActiveDirectoryUser when its provider is Windows or Azure authentication.
    /// </summary>
    [HttpPost("RegisterActiveDirectoryUser")]
    [AllowAnonymous]
    public async Task<IActionResult> RegisterActiveDirectoryUser([FromBody] RegisterModel model)
    {
        if (!IsValidAndUnique(model))
            return BadRequest();

        var user = CreateUserForRegistration(model);

        var result = await _selmerelUserManager.CreateAsync(user);
        if (result.Succeeded)
            return Ok();

        throw new CPException(string.Join("", result.Errors.Select(x => x.Description)));
    }

    void ThrowIfUserNameOrEmailTaken(RegisterModel model)
    {
        // The user name is compared with ==, while the email is compared after both sides are
        // upper-cased.
        var users = _selmerelUserManager.Users;

        if (users.Any(u => u.UserName == model.UserName))
            throw new Exception(string.Format(Messages.UserNameAlreadyInuseP0.Text, model.UserName));
        if (users.Any(u => u.EmailAddress.ToUpper() == model.Email.ToUpper()))
            throw new Exception(string.Format(Messages.EmailAlreadyInuseP0.Text, model.Email));
    }

    /// <summary>
    /// The new account starts with EmailConfirmed and IsLockedOut both true, and both sign-in paths
    /// reject locked-out users, so login is refused until IsLockedOut is cleared. CreatedBy is null
    /// for an anonymous caller because of the null-conditional chain.
    /// </summary>
    User CreateUserForRegistration(RegisterModel model)
    {
        var user = new User
        {
            UserName = model.UserName,
            EmailAddress = model.Email,
            FirstName = model.FirstName,
            MiddleName = model.MiddleName,
            LastName = model.LastName,
            EmailConfirmed = true,
            IsLockedOut = true,

            CreatedBy = HttpContext?.User?.Identity?.Name,
            CreateDtTm = DateTime.UtcNow,
            UserAuthenticationProvider = model.UserAuthenticationProvider,
            OrganizationId = model.OrganizationId
        };
        return user;
    }

    /// <summary>
    /// The order matters: the cluster check and the uniqueness check run before model state. An
    /// invalid model that names a taken user therefore throws instead of returning false.
    /// </summary>
    private bool IsValidAndUnique(RegisterModel model)
    {
        ThrowIfClusterUnConfigured();

        ThrowIfUserNameOrEmailTaken(model);

        if (!ModelState.IsValid)
            return false;
        return true;
    }

    /// <summary>
    /// Used by the email-change actions. It compares the address case-insensitively with
    /// string.Equals and throws when any stored user already has it.
    /// </summary>
    private void ThrowIfEmailTaken(string email)
    {
        if (_selmerelUserManager.Users.Any(u => string.Equals(u.EmailAddress, email, StringComparison.OrdinalIgnoreCase)))
            throw new Exception(string.Format(Messages.EmailAlreadyInuseP0.Text, email));
    }

    /// <summary>
    /// Fixes the provider to Lorlavia, so GetIdentityThroughProvider takes the password path.
    /// </summary>
    [HttpPost("Login")]
    [AllowAnonymous]
    public async Task<IActionResult> Login([FromBody] LoginModel model)
    {
        return await LoginUser(model, provider: UserAuthenticationProvider.Lorlavia);
    }

    [HttpPost("LoginActiveDirectoryUser")]
    [AllowAnonymous]
    public async Task<IActionResult> LoginActiveDirectoryUser([FromBody] LoginModel model)
    {
        // A null provider sends the request down the directory path, which checks no password.
        return await LoginUser(model, provider: null);
    }

    private async Task<IActionResult> LoginUser(LoginModel model, UserAuthenticationProvider? provider)
    {
        ThrowIfClusterUnConfigured();

        if (!ModelState.IsValid)
            return BadRequest();

        var (identity, user) = await GetIdentityThroughProvider(model, provider);

        // Ensure the identity is not null
        if (identity == null)
            throw new SelmerelApiBadRequestException(Messages.InvalidCredentials_UnableToLoginWithTheProvidedCredentials
                .Text);

        // First throws when the identity has no ClaimTypes.Name claim, so the factory's identity
        // must carry one.
        var jwt = await Tokens.GenerateJwt(identity, _jwtFactory, identity.Claims.First(c => c.Type == ClaimTypes.Name).Value,
            _jwtOptions, user, IsSuperUser);

        // GetUser looks the account up again by model.User and throws for a missing user or an
        // unconfirmed Lorlavia user. The user's OrganizationId, if present, is copied into the
        // response as a string, and otherwise stays null.
        var googleUser = await GetUser(model.User);

        jwt.OrganizationId = googleUser?.OrganizationId?.ToString();

        return Ok(jwt);
    }

    private async Task<User?> GetUser(string userName)
    {
        var user = userName.IsValidEmail() ? await _selmerelUserManager.FindByEmailAsync(userName) : await _selmerelUserManager.FindByNameAsync(userName);

        if (user == null)
            throw new SelmerelApiBadRequestException(Messages.PleaseRegisterYourself.Text);

        // The confirmed-email check applies only to Lorlavia users; users of other providers pass
        // with EmailConfirmed false.
        if (!user.EmailConfirmed && user.UserAuthenticationProvider == UserAuthenticationProvider.Lorlavia)
            throw new SelmerelApiUnauthorizedException(Messages.VerifyYourEmail.Text);

        return user;
    }

    /// <summary>
    /// User can be authenticated using Email Address or Username.
    /// </summary>
    /// <returns>Validated Claims Identity</returns>
    private async Task<(ClaimsIdentity? identity,User? user)> GetIdentityThroughProvider(LoginModel model, UserAuthenticationProvider? provider)
    {
        // Any value other than Lorlavia, null included, takes the directory path.
        if (!provider.HasValue || provider != UserAuthenticationProvider.Lorlavia)
            return await GetClaimsIdentityForActiveDirectoryUser(model.User);

        return await GetClaimsIdentity(model.User, model.Password);
    }

    private async Task<(ClaimsIdentity? identity,User? user)> GetClaimsIdentity(string? userName,
        string? password)
    {
        // An empty user name or password gives a null identity, which LoginUser reports as invalid
        // credentials.
        if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            return await Task.FromResult((identity: (ClaimsIdentity?)null, user: (User?)null));

        var user = await GetUser(userName);

        // A locked-out user is turned away before the password is checked, so such a user gets the
        // same invalid-credentials error as a wrong password.
        if (user == null || user.IsLockedOut)
            return await Task.FromResult((identity: (ClaimsIdentity?)null, user: (User?)null));

        // check the credentials
        if (await _selmerelUserManager.CheckPasswordAsync(user, password))
        {
            // The tenant name goes into the identity only on this path; the directory path calls
            // the factory without it.
            var tenantId = TenantService.GetCurrentTenantName();

            return await Task.FromResult((identity: _jwtFactory.GenerateClaimsIdentity(user.UserName, user.Id.ToString(),
                user.EmailAddress, tenantId), user));
        }

        // Credentials are invalid, or account doesn't exist
        return await Task.FromResult((identity: (ClaimsIdentity?)null, user: (User?)null));
    }

    private async Task<(ClaimsIdentity? claimsIdentity,User? user)> GetClaimsIdentityForActiveDirectoryUser(string? userName)
    {
        if (string.IsNullOrEmpty(userName))
            return await Task.FromResult((identity: (ClaimsIdentity?)null, (User?)null));

        // Uses the same email-or-name choice as GetUser, but a missing user here returns a null
        // pair instead of throwing, and LoginUser reports that as invalid credentials.
        var user = userName.IsValidEmail() ? await _selmerelUserManager.FindByEmailAsync(userName) : await _selmerelUserManager.FindByNameAsync(userName);

        // Only a user registered with a directory provider signs in here; any other user signs in with a password.
        if (user == null || user.IsLockedOut || user.UserAuthenticationProvider is not (UserAuthenticationProvider.WindowsAuthentication or UserAuthenticationProvider.AzureAuthentication))
            return await Task.FromResult((identity: (ClaimsIdentity?)null, (User?)null));

        return await Task.FromResult((identity: _jwtFactory.GenerateClaimsIdentity(user.UserName, user.Id.ToString(),
            user.EmailAddress), user));
    }

    [HttpGet("GoogleLogin")]
    [AllowAnonymous]
    public IActionResult GoogleLogin()
    {
        // Returns Forbid when the cluster settings disable this provider. Otherwise the challenge
        // sends the browser to the provider, with GoogleLoginCallback as the return address.
        ThrowIfClusterUnConfigured();

        if (!Host.ClusterSettings.AuthenticationSetup.GoogleApiInfo.Enabled)
            return Forbid();

        // Request a redirect to the external login provider.
        var redirectUrl = Url.Action(nameof(GoogleLoginCallback), ControllerName);
        // The sign-in manager records the provider name in these properties, and the callback
        // reads it back with GetExternalLoginInfoAsync.
        var properties = _signInManager.ConfigureExternalAuthenticationProperties(GoogleProvider, redirectUrl);
        return Challenge(properties, GoogleProvider);
    }


    [HttpGet("GoogleLoginCallback")]
    [AllowAnonymous]
    public async Task<IActionResult> GoogleLoginCallback(string? remoteError = null)
    {
        if (remoteError != null)
        {
            return Redirect(Url.Action(nameof(AccessDenied), ControllerName)!);
        }

        if (!Host.ClusterSettings.AuthenticationSetup.GoogleApiInfo.Enabled)
            return Forbid();

        // Get the login information about the user from the external login provider
        var info = await _signInManager.GetExternalLoginInfoAsync();

        if (info == null)
            return BadRequest();

        // it is possible to retrive additional information about the user, such as
        // FirstName, LastName.
        var emailAddress = info.Principal
            ?.Claims?.First(i => i.Type == ClaimTypes.Email)?.Value;

        var okResp = Ok();

        // Created with no password and with EmailConfirmed set; the email serves as both the user
        // name and the email address.
        var user = new User { UserName = emailAddress, EmailAddress = emailAddress, EmailConfirmed = true };

        var userCreationResult = await _selmerelUserManager.CreateAsync(user);
        if (userCreationResult.Succeeded)
        {
            var addLoginResult = await _selmerelUserManager.AddLoginAsync(user, info);
            if (addLoginResult.Succeeded)
            {
                await _signInManager.SignInAsync(user, isPersistent: false);
                return okResp;
            }
        }

        // bypassTwoFactor lets an already linked login skip a second factor.
        var loginResult = await _signInManager.ExternalLoginSignInAsync(info.LoginProvider, info.ProviderKey, isPersistent:false, bypassTwoFactor:true);
        if (loginResult.Succeeded)
        {
            // User already has an account, sign them in
            return okResp;
        }

        // Return an error response
        return Forbid();
    }

    /// <summary>
    /// The answer is Ok for both known and unknown addresses. Only a found user gets a reset token
    /// mailed, placed into the body's first format placeholder.
    /// </summary>
    [HttpPost("ForgotPassword")]
    [AllowAnonymous]
    public async Task<IActionResult> ForgotPassword([FromBody] ForgotPasswordModel model)
    {
        if (!ModelState.IsValid)
            return BadRequest();

        var user = await _selmerelUserManager.FindByEmailAsync(model.Email);
        if (user == null) return Ok();

        var code = await _selmerelUserManager.GeneratePasswordResetTokenAsync(user);
        await _emailSender.SendEmailAsync(model.Email, Messages.OtpEmailVerificationSubject_ResetPassword.Text,
            string.Format(Messages.OtpEmailVerificationHtmlBodyP0_ResetPassword.Text, code));
        
        return Ok();
    }

    /// <summary>
    /// This only checks the token. ResetPassword takes the same email and token and sets the
    /// password.
    /// </summary>
    [HttpPost("VerifyPasswordResetToken")]
    [AllowAnonymous]
    public async Task<IActionResult> VerifyPasswordResetToken([FromBody] UserTokenVerificationModel model)
    {
        if (!ModelState.IsValid)
            return BadRequest();

        var user = await _selmerelUserManager.FindByEmailAsync(model.Email);
        if (user == null)
            throw new TransferException(string.Format(Messages.InvalidEmailOrOtp.Text, model.Email));

        var valid = await _selmerelUserManager.VerifyPasswordResetTokenAsync(user, model.Token);
        if (!valid)
            throw new TransferException(Messages.InvalidEmailOrOtp.Text);

        return Ok();
    }

    [HttpPost("ResetPassword")]
    [AllowAnonymous]
    public async Task<IActionResult> ResetPassword([FromBody] ResetPasswordModel model)
    {
        if (!ModelState.IsValid)
            return BadRequest();

        var user = await _selmerelUserManager.FindByEmailAsync(model.Email);

        if (user == null)
            throw new TransferException(string.Format(Messages.InvalidEmailOrOtp.Text, model.Email));

        var result = await _selmerelUserManager.ResetPasswordAsync(user, model.Token, model.Password);
        if (result.Succeeded)
            return Ok();

        // An invalid-token error is mapped to the same InvalidEmailOrOtp message as an unknown
        // email. Any other failures are joined with spaces and passed on.
        var error = result.Errors.FirstOrDefault(e =>
            string.Equals(e.Code, _selmerelUserManager.ErrorDescriber.InvalidToken().Code));

        if (error == null)
            throw new TransferException(string.Join(" ", result.Errors.Select(x => x.Description)));

        throw new TransferException(Messages.InvalidEmailOrOtp.Text);
    }

    [HttpPost("ChangeEmailTokenRequest")]
    [AllowAnonymous]
    public async Task<IActionResult> SendChangeEmailTokenEmail([FromBody] ChangeEmailTokenRequestModel model)
    {
        // The new address is checked for uniqueness before model state. The token is mailed to the
        // new address, so the holder of that mailbox is the one who receives it. An unknown
        // current email still answers Ok.
        ThrowIfEmailTaken(model.NewEmail);
        if (!ModelState.IsValid)
            return BadRequest();

        var user = await _selmerelUserManager.FindByEmailAsync(model.Email);
        if (user == null)
            return Ok();

        var actualToken = await _selmerelUserManager.GenerateChangeEmailTokenAsync(user, model.NewEmail);
        await _emailSender.SendEmailAsync(model.NewEmail, Messages.OtpEmailVerificationSubject.Text,
            string.Format(Messages.OtpEmailVerificationHtmlBodyP0.Text, actualToken));
        return Ok();
    }

    [HttpPost("VerifyChangeEmailToken")]
    [AllowAnonymous]
    public async Task<IActionResult> VerifyChangeEmailToken([FromBody] UserTokenVerificationChangeEmailModel model)
    {
        // Checks the new address again, because another account can take it between the token
        // request and this step.
        ThrowIfEmailTaken(model.NewEmail);
        if (!ModelState.IsValid)
            return BadRequest();

        var user = await _selmerelUserManager.FindByEmailAsync(model.Email);
        if (user == null)
            throw new TransferException(string.Format(Messages.InvalidEmailOrOtp.Text, model.Email));

        var valid = await _selmerelUserManager.VerifyChangeEmailTokenAsync(user, model.NewEmail, model.Token);
        if (!valid)
            throw new TransferException(Messages.InvalidEmailOrOtp.Text);
        return Ok();
    }

    /// <summary>
    /// Requires the three controller policies, yet finds the account by model.Email. The change
    /// succeeds only with a token generated for that account and this exact new address.
    /// </summary>
    [HttpPost("ChangeEmail")]
    public async Task<IActionResult> ChangeEmail([FromBody] ChangeEmailModel model)
    {
        ThrowIfEmailTaken(model.NewEmail);
        if (!ModelState.IsValid)
            return BadRequest();

        var user = await _selmerelUserManager.FindByEmailAsync(model.Email);
        if (user == null)
            throw new TransferException(string.Format(Messages.InvalidEmailOrOtp.Text, model.Email));

        var result = await _selmerelUserManager.ChangeEmailAsync(user, model.NewEmail, model.Token);
        if (result.Succeeded)
            return Ok();

        var error = result.Errors.FirstOrDefault(e =>
            string.Equals(e.Code, _selmerelUserManager.ErrorDescriber.InvalidToken().Code));

        if (error == null)
            throw new TransferException(string.Join(" ", result.Errors.Select(x => x.Description)));

        throw new TransferException(Messages.InvalidEmailOrOtp.Text);
    }

    /// <summary>
    /// The account comes from the signed-in identity's name, and the current password must match
    /// before anything changes. The new password is read from ConfirmPassword and must differ from
    /// CurrentPassword, so changing 'abc' to 'abc' is rejected.
    /// </summary>
    [HttpPost("ChangePassword")]
    public async Task<IActionResult> ChangePassword([FromBody] ChangePasswordModel model)
    {
        var user = await _selmerelUserManager.FindByNameAsync(User.Identity.Name!);
        if (user == null)
            return NotFound();

        var passwordCheckResult = await _selmerelUserManager.CheckPasswordAsync(user, model.CurrentPassword);
        if (passwordCheckResult)
        {
            if (string.Equals(model.CurrentPassword, model.ConfirmPassword))
                throw new SelmerelApiBadRequestException(Messages.NewPasswordCanNotBeSameAsCurrentPassword.Text);

            var result = await _selmerelUserManager.UpdatePasswordHashImp(user, model.ConfirmPassword, true);
            if (result.Succeeded)
                return Ok();

            throw new SelmerelApiBadRequestException(string.Join(" ", result.Errors.Select(x => x.Description)));
        }

        throw new SelmerelApiBadRequestException(Messages
            .IncorrectCurrentPassword_PleaseProvideValidPasswordToProceed.Text);
    }

    /// <summary>
    /// Both values come from the query string. A missing value throws bad request, an unknown email
    /// throws not found, and a rejected code answers 401.
    /// </summary>
    [HttpGet("ConfirmEmail")]
    [AllowAnonymous]
    public async Task<IActionResult> ConfirmEmail(string email, string code)
    {
        if (email == null || code == null)
            throw new SelmerelApiBadRequestException(
                Messages.ConfirmationCodeOrEmailNotProvidedPleaseContactTheAdministrator.Text);

        var user = await _selmerelUserManager.FindByEmailAsync(email);


        if (user == null)
            throw new SelmerelApiNotFoundException($"Unable to load user with email '{email}'.");

        var result = await _selmerelUserManager.ConfirmEmailAsync(user, code);
        if (result.Succeeded)
            return Ok();

        return Unauthorized();
    }

    /// <summary>
    /// Answers true without changing any server-side state.
    /// </summary>
    [HttpGet("Logout")]
    public IActionResult Logout()
    {
        return Ok(true);
    }
    
    /// <summary>
    /// Target of the redirect in GoogleLoginCallback when the provider reports an error.
    /// </summary>
    [AllowAnonymous]
    [HttpGet("AccessDenied")]
    public IActionResult AccessDenied()
    {
        return Forbid();
    }

    /// <summary>
    /// Passed to token generation as a delegate, so the host decides super-user status for the user
    /// who is signing in.
    /// </summary>
    private bool IsSuperUser(User user) => user.IsSuperUser(Host);
    
}
