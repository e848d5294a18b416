/*
 * Abstract API controller base that turns a user name or email plus a password into a JWT login
 * response. PerformLogin calls GetClaimsIdentity, which looks the user up through the injected
 * user manager and rejects missing, locked-out or wrong-password accounts. For accounts that pass,
 * it builds a claims identity with the JWT factory. On success the token is produced with the
 * stored JWT options, and both success and failure raise a UserLoggedInEvent. Register hands new
 * accounts to the user manager.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Selmerel.Core;
using Selmerel.Events;
using AuthEvents = Selmerel.Events.AuthEvents;
using Selmerel.Transfer;
using Selmerel.ApiFramework.Services;

namespace Selmerel.ApiFramework.Authorization
{
  /// <summary>
  /// Base Controller for Accounts
  /// </summary>
  public abstract class AccountControllerBase<TUser> : ApiControllerBase where TUser : User
  {
    protected const string GoogleProvider = "Google";
    protected readonly SelmerelUserManager<TUser> _selmerelUserManager;
    protected readonly IJwtFactory _jwtFactory;
    protected readonly JwtIssuerOptions _jwtOptions;
    protected readonly ARoleManager _roleManager;
    protected readonly SignInManager<TUser> _signInManager;

        /// <summary>
        /// Static, so callers can read the name without an instance; it is the same for every
        /// derived controller and TUser.
        /// </summary>
        public static string ControllerName
        {
            get { return "Account"; }
        }

    public AccountControllerBase(SelmerelUserManager<TUser> selmerelUserManager,
                            SignInManager<TUser> signInManager,
                            ARoleManager roleManager,
                            IJwtFactory jwtFactory,
                            IOptions<JwtIssuerOptions> jwtOptions)
    {
      this._selmerelUserManager = selmerelUserManager;
      this._roleManager = roleManager;
      this._signInManager = signInManager;
      this._jwtFactory = jwtFactory;
      // The options are unwrapped once here, and the instance keeps that value for its lifetime.
      this._jwtOptions = jwtOptions.Value;
    }

    /// <summary>
    /// Log In
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = true)]
    protected virtual async Task<IActionResult> PerformLogin(LoginModel model, Func<User, bool> IsSuperUser)
    {
      // A non-null identity means the name, password and lock state all passed; the IsSuperUser
      // test is handed on to token generation unchanged.
      var claimsIdentityData = await GetClaimsIdentity(model.User, model.Password);

      if (claimsIdentityData.Item1 is not null)
      {
        // The subject name is read from the identity's standard name claim (the ClaimTypes.Name
        // type); First throws if the identity lacks that claim.
        var resp = await Tokens.GenerateJwt(claimsIdentityData.Item1, _jwtFactory, claimsIdentityData.Item1.Claims.First(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name")
                  .Value, _jwtOptions, claimsIdentityData.Item2, IsSuperUser);
        var evt = new AuthEvents.UserLoggedInEvent(claimsIdentityData.Item2, true);
        JaldaLinContext.EventManager.RaiseEvent(evt);
        return Ok(resp);
      }
      else
      {
        // Every failure path of GetClaimsIdentity returns (null, null), so this event always
        // carries a null user; it is raised before the exception so failed attempts are reported
        // too.
        var evt = new AuthEvents.UserLoggedInEvent(claimsIdentityData.Item2, false);
        JaldaLinContext.EventManager.RaiseEvent(evt);
        throw new SelmerelApiBadRequestException(Localization.Localizable.Messages.UnableToLoginWithTheProvidedCredentials1.Text);
      }
    }

    /// <summary>
    /// Get User's Auth Claims
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = true)]
    protected async Task<(System.Security.Claims.ClaimsIdentity, User)> GetClaimsIdentity(string userName, string password)
    {
      // A null or empty name or password returns (null, null) before any store lookup.
      if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
        return await Task.FromResult<(System.Security.Claims.ClaimsIdentity, User)>((null, null));

      // A value that passes IsValidEmail is looked up with FindByEmailAsync, and any other value
      // with FindByNameAsync.
      var user = userName.IsValidEmail() ? await _selmerelUserManager.FindByEmailAsync(userName) : await _selmerelUserManager.FindByNameAsync(userName);

      // Locked-out accounts get the same (null, null) as unknown ones, before the password is
      // checked, so callers cannot tell the two cases apart.
      if (user is null || user.IsLockedOut)
        return await Task.FromResult<(System.Security.Claims.ClaimsIdentity, User)>((null, null));

      if (await _selmerelUserManager.CheckPasswordAsync(user, password))
      {
        // The identity holds the user name, id and email address; the second item is the TUser
        // found above.
        var claimsIdentity = await Task.FromResult<(System.Security.Claims.ClaimsIdentity, TUser)>((_jwtFactory.GenerateClaimsIdentity(user.UserName, user.Id.ToString(), user.EmailAddress), user));
        return (claimsIdentity.Item1, claimsIdentity.Item2);
      }

      // Credentials are invalid, or account doesn't exist
      return await Task.FromResult<(System.Security.Claims.ClaimsIdentity, User)>((null, null));
    }

    /// <summary>
    /// Register User
    /// </summary>
    protected async Task<IdentityResult> Register(TUser user, string password, bool emailConfirmed= true)
    {
      // The creation result, including any validation errors, comes straight back from the user
      // manager.
      return await _selmerelUserManager.CreateAsync(user, password);
    }
  }
}
