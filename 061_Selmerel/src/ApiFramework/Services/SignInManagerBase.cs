using Selmerel.Core;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Selmerel.ApiFramework.Services;

/// <summary>
/// Sign-in manager for the product's user types; lockout, confirmation and password checks follow
/// the configured IdentityOptions.
/// </summary>
public abstract class SignInManagerBase<TUser> : SignInManager<TUser> where TUser : User
{
    protected SignInManagerBase(UserManager<TUser> userManager, IHttpContextAccessor contextAccessor,
        IUserClaimsPrincipalFactory<TUser> claimsFactory, IOptions<IdentityOptions> optionsAccessor,
        ILogger<SignInManager<TUser>> logger, IAuthenticationSchemeProvider schemes,
        IUserConfirmation<TUser> confirmation) : base(userManager, contextAccessor, claimsFactory, optionsAccessor,
        logger, schemes, confirmation)
    {
    }
}
