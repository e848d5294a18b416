/*
 * Provides ASP.NET Core Identity user storage for admin users, kept in the tenant database named
 * by the shared multitenant configuration. Each data access builds a new persister and opens its
 * own connection, which is disposed before the method returns. Most methods do their work
 * synchronously and return an already completed task. UpdateAsync instead starts a separate task,
 * so its database work runs on the default scheduler. Setting a password hash writes to the
 * database only for users that already have a positive Id.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Microsoft.AspNetCore.Identity;
using MultitenantLandlordService.Persisters;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MultitenantLandlordService.Services
{
    [Obsolete]
    public class MultitenantAdminUserStore : AUserStoreBase
    {
        public override Task<User> FindByEmailAsync(string normalizedEmail, CancellationToken cancellationToken)
        {
            // The lookup matches on the normalized email. FirstOrDefault yields null when no user
            // matches, which Identity treats as not found.
            var filter = new UserQueryFilter() { NormalizedEmailAddress = normalizedEmail };
            var persister = new MultitenantAdminUserPersister();

            using (var connection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection())
                return Task.FromResult(persister.Query(filter, connection).FirstOrDefault());
        }

        public override Task SetPasswordHashAsync(User user, string passwordHash, CancellationToken cancellationToken)
        {
            user.PasswordHash = passwordHash;
            return UpdateOrReturn(user, cancellationToken);
        }

        /// <summary>
        /// A user with Id zero or below has not been saved yet, so only the in-memory hash changes
        /// and a later CreateAsync stores it. A positive Id, for example 7, triggers an immediate
        /// UpdateAsync.
        /// </summary>
        private Task UpdateOrReturn(User user, CancellationToken cancellationToken)
        {
            return user.Id <= 0L
                ? Task.CompletedTask
                : UpdateAsync(user, cancellationToken);
        }

        public override Task<IdentityResult> CreateAsync(User user, CancellationToken cancellationToken)
        {
            var persister = new MultitenantAdminUserPersister();
            using (var connection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection())
            {
                persister.Save(user, connection);
                return Task.FromResult(IdentityResult.Success);
            }
        }

        public override Task<IdentityResult> UpdateAsync(User user, CancellationToken cancellationToken)
        {
            // The task is created cold and then started. The connection is opened and disposed
            // inside the task body, so the update finishes only when the returned task completes.
            var updateTask = new Task<IdentityResult>(() =>
            {
                var persister = new MultitenantAdminUserPersister();
                using (var connection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection())
                {
                    persister.Update(user, connection);
                    return IdentityResult.Success;
                }
            });

            updateTask.Start();
            return updateTask;
        }

        public override Task<IdentityResult> DeleteAsync(User user, CancellationToken cancellationToken)
        {
            var persister = new MultitenantAdminUserPersister();
            using (var connection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection())
            {
                persister.Delete(user, connection);
                return Task.FromResult(IdentityResult.Success);
            }
        }

        public override Task<User> FindByIdAsync(string userId, CancellationToken cancellationToken)
        {
            var persister = new MultitenantAdminUserPersister();

            using (var connection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection())
            {
                // long.Parse throws FormatException for a non-numeric id such as "abc", and
                // OverflowException for values outside the long range.
                var filter = new UserQueryFilter() { Id = long.Parse(userId) };
                var result = persister.Query(filter, connection).FirstOrDefault();
                return Task.FromResult(result);
            }
        }

        public override Task<User> FindByNameAsync(string normalizedUserName, CancellationToken cancellationToken)
        {
            var persister = new MultitenantAdminUserPersister();

            using (var connection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection())
            {
                var filter = new UserQueryFilter() { Name = normalizedUserName };
                return Task.FromResult(persister.Query(filter, connection).FirstOrDefault());
            }
        }

        /// <summary>
        /// Nothing to release: no connection outlives a single method call.
        /// </summary>
        public override void Dispose()
        {
        }

        public override IQueryable<User> Users
        {
            get
            {
                var persister = new MultitenantAdminUserPersister();
                // Each read of the property runs a fresh query with an empty filter, so it returns
                // all admin users.
                using (var connection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection())
                    return persister.Query(new UserQueryFilter(), connection).AsQueryable();
            }
        }
    }
}
