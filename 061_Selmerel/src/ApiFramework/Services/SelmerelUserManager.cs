/*
 * A UserManager that raises UserRegisteredEvent on the global EventManager after each
 * password-based CreateAsync, whether the create succeeded or failed.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Events.AuthEvents;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Selmerel.ApiFramework.Services;

public class SelmerelUserManager<TUser> : UserManager<TUser> where TUser : User
{
    public SelmerelUserManager(IUserStore<TUser> store, IOptions<IdentityOptions> optionsAccessor, IPasswordHasher<TUser> passwordHasher,
        IEnumerable<IUserValidator<TUser>> userValidators, IEnumerable<IPasswordValidator<TUser>> passwordValidators,
        ILookupNormalizer keyNormalizer, IdentityErrorDescriber errors, IServiceProvider services,
        ILogger<SelmerelUserManager<TUser>> logger) : base(store, optionsAccessor, passwordHasher, userValidators,
        passwordValidators, keyNormalizer, errors, services, logger)
    {
    }

    public override async Task<IdentityResult> CreateAsync(TUser user, string password)
    {
        // The event is raised only after the base create returns. If the base throws, no event is
        // raised.
        var result = await base.CreateAsync(user, password);

        // The success flag travels with the user, so listeners also see failed registrations.
        var eve = new UserRegisteredEvent(user, result.Succeeded);
        JaldaLinContext.EventManager.RaiseEvent(eve);

        return result;
    }
}
