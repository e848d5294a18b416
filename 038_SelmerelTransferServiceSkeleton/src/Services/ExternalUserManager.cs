/*
 * Identity user manager for ExternalUser accounts, built on SelmerelUserManager.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Selmerel.TransferServiceSkeleton.Services;

public class ExternalUserManager : SelmerelUserManager<ExternalUser>
{
    /// <summary>
    /// Takes the standard ASP.NET Core Identity services from dependency injection and passes them
    /// to the base manager unchanged.
    /// </summary>
    public ExternalUserManager(IUserStore<ExternalUser> store, IOptions<IdentityOptions> optionsAccessor,
        IPasswordHasher<ExternalUser> passwordHasher, IEnumerable<IUserValidator<ExternalUser>> userValidators,
        IEnumerable<IPasswordValidator<ExternalUser>> passwordValidators, ILookupNormalizer keyNormalizer,
        IdentityErrorDescriber errors, IServiceProvider services, ILogger<ExternalUserManager> logger)
        : base(store, optionsAccessor, passwordHasher, userValidators, passwordValidators, keyNormalizer, errors,
            services, logger)
    {
    }

    /// <summary>
    /// Both CreateAsync overloads, with and without a password, pass straight to the base
    /// implementation.
    /// </summary>
    public override Task<IdentityResult> CreateAsync(ExternalUser user)
    {
        return base.CreateAsync(user);
    }

    public override Task<IdentityResult> CreateAsync(ExternalUser user, string password)
    {
        return base.CreateAsync(user, password);
    }


    /// <summary>
    /// Returns whatever the base manager reads for the given login provider and token name.
    /// </summary>
    public override Task<string> GetAuthenticationTokenAsync(ExternalUser user, string loginProvider, string tokenName)
    {
        return base.GetAuthenticationTokenAsync(user, loginProvider, tokenName);
    }
}
