/*
 * Gives usage users their own user manager type. The primary constructor passes every ASP.NET Core
 * Identity dependency straight to SelmerelUserManager<UsageUser> and adds no members, so all
 * behaviour comes from that base class.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Selmerel.ApiFramework.Services
{
    public class UsageUserManager(
        IUserStore<UsageUser> store,
        IOptions<IdentityOptions> optionsAccessor,
        IPasswordHasher<UsageUser> passwordHasher,
        IEnumerable<IUserValidator<UsageUser>> userValidators,
        IEnumerable<IPasswordValidator<UsageUser>> passwordValidators,
        ILookupNormalizer keyNormalizer,
        IdentityErrorDescriber errors,
        IServiceProvider services,
        ILogger<UsageUserManager> logger)
        : SelmerelUserManager<UsageUser>(store, optionsAccessor, passwordHasher, userValidators, passwordValidators,
            keyNormalizer, errors, services, logger);
}
