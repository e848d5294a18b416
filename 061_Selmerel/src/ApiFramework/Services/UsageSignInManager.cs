/*
 * Sign-in manager for UsageUser that hands each Identity dependency to SignInManagerBase and adds
 * no behaviour of its own.
 */
using System.Security.Claims;
using Selmerel.Core;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Selmerel.ApiFramework.Services;

public class UsageSignInManager : SignInManagerBase<UsageUser>
{
    public UsageSignInManager(UserManager<UsageUser> userManager, IHttpContextAccessor contextAccessor,
        IUserClaimsPrincipalFactory<UsageUser> claimsFactory, IOptions<IdentityOptions> optionsAccessor,
        ILogger<SignInManager<UsageUser>> logger, IAuthenticationSchemeProvider schemes,
        IUserConfirmation<UsageUser> confirmation) : base(userManager, contextAccessor, claimsFactory, optionsAccessor,
        logger, schemes, confirmation)
    {
    }
}
