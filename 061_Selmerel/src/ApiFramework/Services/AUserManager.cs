using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Selmerel.ApiFramework.Services
{
    /// <summary>
    /// User manager for User; it opens the password-hash update to callers that set a password
    /// without the old one.
    /// </summary>
    public class AUserManager : SelmerelUserManager<User>
    {
        public AUserManager(IUserStore<User> store,
            IOptions<IdentityOptions> optionsAccessor,
            IPasswordHasher<User> passwordHasher,
            IEnumerable<IUserValidator<User>> userValidators,
            IEnumerable<IPasswordValidator<User>> passwordValidators,
            ILookupNormalizer keyNormalizer,
            IdentityErrorDescriber errors,
            IServiceProvider services,
            ILogger<AUserManager> logger)
            : base(store, optionsAccessor, passwordHasher, userValidators, passwordValidators, keyNormalizer, errors,
                services, logger)
        {
        }

        public Task<IdentityResult> UpdatePasswordHashImp(User user, string newPassword, bool validatePassword)
        {
            return UpdatePasswordHash(user, newPassword, validatePassword);
        }

        /// <summary>
        /// Checks a token made by GeneratePasswordResetTokenAsync without resetting the password.
        /// </summary>
        public Task<bool> VerifyPasswordResetTokenAsync(User user, string token)
        {
            return VerifyUserTokenAsync(user, Options.Tokens.PasswordResetTokenProvider, ResetPasswordTokenPurpose, token);
        }

        /// <summary>
        /// Checks a token made by GenerateChangeEmailTokenAsync for the same new address without
        /// changing the e-mail.
        /// </summary>
        public Task<bool> VerifyChangeEmailTokenAsync(User user, string newEmail, string token)
        {
            return VerifyUserTokenAsync(user, Options.Tokens.ChangeEmailTokenProvider, GetChangeEmailTokenPurpose(newEmail), token);
        }
    }
}
