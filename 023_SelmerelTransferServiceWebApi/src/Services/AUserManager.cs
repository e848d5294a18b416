/*
 * Supplies the UserManager<User> that Startup registers for ASP.NET Core Identity. Its overrides
 * of password verification, user creation and password hash updates forward unchanged to the base
 * UserManager, so they behave as the framework's own. Its one addition, UpdatePasswordHashImp,
 * lets code outside the class reach the protected UpdatePasswordHash step, for example to set a
 * new password with or without the password validators.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Selmerel.TransferServiceWebApi.Services
{
    public class AUserManager : UserManager<User>
    {
        public AUserManager(IUserStore<User> store,
            IOptions<IdentityOptions> optionsAccessor,
            IPasswordHasher<User> passwordHasher,
            IEnumerable<IUserValidator<User>> userValidators,
            IEnumerable<IPasswordValidator<User>> passwordValidators,
            ILookupNormalizer keyNormalizer,
            IdentityErrorDescriber errors,
            IServiceProvider services,
            ILogger<UserManager<User>> logger)
            : base(store, optionsAccessor, passwordHasher, userValidators, passwordValidators, keyNormalizer, errors,
                services, logger)
        {
        }

        protected override Task<PasswordVerificationResult> VerifyPasswordAsync(IUserPasswordStore<User> store,
            User user, string password)
        {
            return base.VerifyPasswordAsync(store, user, password);
        }

        public override Task<IdentityResult> CreateAsync(User user)
        {
            return base.CreateAsync(user);
        }

        protected override Task<IdentityResult> UpdatePasswordHash(User user, string newPassword, bool validatePassword)
        {
            return base.UpdatePasswordHash(user, newPassword, validatePassword);
        }

        /// <summary>
        /// Public route to the protected UpdatePasswordHash. It calls through this, so any override
        /// of UpdatePasswordHash, here or in a subclass, is what runs. With validatePassword false
        /// the configured password validators are skipped before the new hash is stored.
        /// </summary>
        public Task<IdentityResult> UpdatePasswordHashImp(User user, string newPassword, bool validatePassword)
        {
            return this.UpdatePasswordHash(user, newPassword, validatePassword);
        }
    }
}
