using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Microsoft.AspNetCore.Identity;

namespace Selmerel.ApiFramework.Services
{
    /// <summary>
    /// Identity user store over User: the name, password and e-mail fields are read and written on
    /// the user object itself; finding, saving and deleting users is left to each store's persister.
    /// </summary>
    public abstract class AUserStoreBase : IUserStore<User>, IUserPasswordStore<User>, IUserEmailStore<User>, IQueryableUserStore<User>
    {
        public abstract IQueryable<User> Users { get; }

        public abstract Task<IdentityResult> CreateAsync(User user, CancellationToken cancellationToken);

        public abstract Task<IdentityResult> UpdateAsync(User user, CancellationToken cancellationToken);

        public abstract Task<IdentityResult> DeleteAsync(User user, CancellationToken cancellationToken);

        public abstract Task<User> FindByIdAsync(string userId, CancellationToken cancellationToken);

        public abstract Task<User> FindByNameAsync(string normalizedUserName, CancellationToken cancellationToken);

        public abstract Task<User> FindByEmailAsync(string normalizedEmail, CancellationToken cancellationToken);

        public virtual void Dispose()
        {
        }

        public virtual Task<string> GetNormalizedUserNameAsync(User user, CancellationToken cancellationToken)
        {
            // Normalization is an upper-casing under the current culture and does not go through
            // the injected ILookupNormalizer.
            return Task.FromResult(user.UserName.ToUpper());
        }

        public virtual Task<string> GetUserIdAsync(User user, CancellationToken cancellationToken)
        {
            // The id is taken from the user object itself.
            return Task.FromResult(user.Id.ToString());
        }

        public virtual Task<string> GetUserNameAsync(User user, CancellationToken cancellationToken)
        {
            return Task.FromResult(user.UserName);
        }

        public virtual Task SetNormalizedUserNameAsync(User user, string normalizedName, CancellationToken cancellationToken)
        {
            // The normalized name is written into Name, which is also the value placed in the
            // token's name claim.
            user.Name = normalizedName;
            return Task.CompletedTask;
        }

        public virtual Task SetUserNameAsync(User user, string userName, CancellationToken cancellationToken)
        {
            user.UserName = userName;
            return Task.CompletedTask;
        }

        public virtual Task SetPasswordHashAsync(User user, string passwordHash, CancellationToken cancellationToken)
        {
            user.PasswordHash = passwordHash;
            return Task.CompletedTask;
        }

        public virtual Task<string> GetPasswordHashAsync(User user, CancellationToken cancellationToken)
        {
            return Task.FromResult(user.PasswordHash);
        }

        public virtual Task<bool> HasPasswordAsync(User user, CancellationToken cancellationToken)
        {
            // Only a hash containing something other than whitespace counts as a password.
            return Task.FromResult(!string.IsNullOrWhiteSpace(user.PasswordHash));
        }

        public virtual Task SetEmailAsync(User user, string email, CancellationToken cancellationToken)
        {
            user.EmailAddress = email;
            return Task.CompletedTask;
        }

        public virtual Task<string> GetEmailAsync(User user, CancellationToken cancellationToken)
        {
            return Task.FromResult(user.EmailAddress);
        }

        public virtual Task<bool> GetEmailConfirmedAsync(User user, CancellationToken cancellationToken)
        {
            return Task.FromResult(user.EmailConfirmed);
        }

        public virtual Task SetEmailConfirmedAsync(User user, bool confirmed, CancellationToken cancellationToken)
        {
            user.EmailConfirmed = confirmed;
            return Task.CompletedTask;
        }

        public virtual Task<string> GetNormalizedEmailAsync(User user, CancellationToken cancellationToken)
        {
            return Task.FromResult(user.NormalizedEmailAddress);
        }

        public virtual Task SetNormalizedEmailAsync(User user, string normalizedEmail, CancellationToken cancellationToken)
        {
            user.NormalizedEmailAddress = normalizedEmail;
            return Task.CompletedTask;
        }
    }
}
