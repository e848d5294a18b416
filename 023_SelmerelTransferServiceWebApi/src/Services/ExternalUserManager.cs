/*
 * UserManager for ExternalUser records. Its overrides of both CreateAsync forms and of
 * GetAuthenticationTokenAsync only forward to the base UserManager, so creation, password hashing,
 * validation and token lookup keep the framework's behaviour.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Selmerel.TransferServiceWebApi.Services
{
    public class ExternalUserManager : UserManager<ExternalUser>
    {
        public ExternalUserManager(IUserStore<ExternalUser> store,
            IOptions<IdentityOptions> optionsAccessor,
            IPasswordHasher<ExternalUser> passwordHasher,
            IEnumerable<IUserValidator<ExternalUser>> userValidators,
            IEnumerable<IPasswordValidator<ExternalUser>> passwordValidators,
            ILookupNormalizer keyNormalizer,
            IdentityErrorDescriber errors,
            IServiceProvider services,
            ILogger<UserManager<ExternalUser>> logger)
            : base(store, optionsAccessor, passwordHasher, userValidators, passwordValidators, keyNormalizer, errors,
                services, logger)
        {
        }

        public override Task<IdentityResult> CreateAsync(ExternalUser user)
        {
            return base.CreateAsync(user);
        }

        /// <summary>
        /// The base manager validates and hashes the password before storing the user. The form
        /// without a password stores the user with no password hash.
        /// </summary>
        public override Task<IdentityResult> CreateAsync(ExternalUser user, string password)
        {
            return base.CreateAsync(user, password);
        }

        /// <summary>
        /// Reads the token saved for this login provider and token name through the user store, or
        /// returns null when none was saved.
        /// </summary>
        public override Task<string> GetAuthenticationTokenAsync(ExternalUser user, string loginProvider,
            string tokenName)
        {
            return base.GetAuthenticationTokenAsync(user, loginProvider, tokenName);
        }
    }
}
