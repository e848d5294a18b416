/*
 * Identity user store backed by an IAuthPersister that a factory picks from the running API
 * service type and the tenant. If asking for the service type throws CPException, the factory gets
 * null. Auth may be null: writes then return a failed IdentityResult, and lookups return null,
 * which Identity treats as not found. Writes run synchronously inside started Tasks, while email
 * and name lookups run inline and return completed tasks.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataTransfer;
using Selmerel.Transfer;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Role = Selmerel.Core.Role;
using SqlExpression = Selmerel.Core.SqlExpression;

namespace Selmerel.ApiFramework.Services
{
    public class AUserStore : AUserStoreBase, IHasAuthorizationServer
    {
        public IAuthPersister Auth { get; }

        /// <summary>
        /// Each access loads every user that matches an empty filter. Any further LINQ on the
        /// result runs in memory.
        /// </summary>
        public override IQueryable<User> Users => Auth.LoadUsers(new UserQueryFilter()).AsQueryable();

        public AUserStore(IProvidesHost tenantService, IApiServiceDifferentiator differentiator, IAuthPersisterFactory authPersisterFactory)
        {
            // Stays null when the differentiator throws CPException.
            ApiService? apiService = null;
            try
            {
                apiService = differentiator.GetServiceType();
            }
            catch (CPException)
            {
                // ignored
            }

            Auth = authPersisterFactory.CreateAuthPersister(apiService, tenantService);
        }

        public override Task<User> FindByEmailAsync(string normalizedEmail, CancellationToken cancellationToken)
        {
            // Runs on the calling thread. A null Auth yields a completed task holding null.
            return Task.FromResult(Auth?.GetUserByEmail(normalizedEmail));
        }

        public override Task<IdentityResult> CreateAsync(User user, CancellationToken cancellationToken)
        {
            // Reports a missing persister as a failed result rather than throwing.
            if (Auth == null)
            {
                return Task.FromResult(
                    IdentityResult.Failed(new IdentityError
                    {
                        Description = "Auth is null"
                    })
                );
            }

            var task = new Task<IdentityResult>(() =>
            {
                Auth.SaveUser(user);
                return IdentityResult.Success;
            });
            task.Start();
            return task;
        }

        public override Task<IdentityResult> UpdateAsync(User user, CancellationToken cancellationToken)
        {
            if (Auth == null)
            {
                return Task.FromResult(
                    IdentityResult.Failed(new IdentityError
                    {
                        Description = "Auth is null"
                    })
                );
            }

            var task = new Task<IdentityResult>(() =>
            {
                Auth.SaveUser(user);
                return IdentityResult.Success;
            });
            task.Start();
            return task;
        }

        public override Task<IdentityResult> DeleteAsync(User user, CancellationToken cancellationToken)
        {
            if (Auth == null)
            {
                return Task.FromResult(
                    IdentityResult.Failed(new IdentityError
                    {
                        Description = "Auth is null"
                    })
                );
            }

            var task = new Task<IdentityResult>(() =>
            {
                // Deletes by id only, so the rest of the User object is not consulted.
                Auth.DeleteUser(user.Id);
                return IdentityResult.Success;
            });
            task.Start();
            return task;
        }

        public override void Dispose()
        {
        }

        public override Task<User> FindByIdAsync(string userId, CancellationToken cancellationToken)
        {
            var task = new Task<User>(() =>
            {
                User user = null;
                // A non-numeric id returns null without a lookup.
                if (long.TryParse(userId, out var id))
                {
                    user = Auth?.GetUser(id);
                }
                return user;
            });
            task.Start();
            return task;
        }

        public override Task<User> FindByNameAsync(string normalizedUserName, CancellationToken cancellationToken)
        {
            // Runs on the calling thread, like FindByEmailAsync.
            return Task.FromResult(Auth?.GetUser(normalizedUserName));
        }

        /// <summary>
        /// Saves a stored user at once, as UpdatePasswordHashImp callers expect. A new user (no id
        /// yet) is only saved by CreateAsync, after Identity has validated it.
        /// </summary>
        public override async Task SetPasswordHashAsync(User user, string passwordHash, CancellationToken cancellationToken)
        {
            user.PasswordHash = passwordHash;
            // The IdentityResult from UpdateAsync is discarded, so only an exception thrown by
            // SaveUser reaches the caller.
            if (user.Id > 0)
                await UpdateAsync(user, cancellationToken);
        }
    }
}
