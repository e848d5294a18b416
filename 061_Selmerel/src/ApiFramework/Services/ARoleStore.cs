/*
 * Implements the ASP.NET Core Identity role store over the authorization server of the current
 * tenant's TransferServer, which is resolved once at construction. Operations that touch storage
 * wrap a synchronous Auth call in a new Task and start it. Name getters and setters work only on
 * the Role object, so nothing is saved until CreateAsync or UpdateAsync runs. The cancellation
 * tokens are never read.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Identity;

namespace Selmerel.ApiFramework.Services
{
    public class ARoleStore : IRoleStore<Role>
    {
        private readonly TransferServer Server;
        /// <summary>
        /// Read through Server on every use rather than stored.
        /// </summary>
        private IAuthorizationServer Auth => Server.Auth;

        public ARoleStore(IProvidesHost tenantService)
        {
            // The cast throws InvalidCastException if the tenant service returns a server of
            // another type, so the store cannot be built.
            Server = (TransferServer)tenantService.GetCurrentServer();
        }

        public Task<IdentityResult> CreateAsync(Role role, CancellationToken cancellationToken)
        {
            var task = new Task<IdentityResult>(() =>
            {
                Auth.SaveRole(role);
                return IdentityResult.Success;
            });
            // Start queues the work on the current TaskScheduler. An exception from SaveRole
            // faults the task instead of producing IdentityResult.Failed.
            task.Start();
            return task;
        }

        public Task<IdentityResult> DeleteAsync(Role role, CancellationToken cancellationToken)
        {
            var task = new Task<IdentityResult>(() =>
            {
                Auth.DeleteRole(role.Id);
                return IdentityResult.Success;
            });
            task.Start();
            return task;
        }

        public void Dispose()
        {
        }

        public Task<Role> FindByIdAsync(string roleId, CancellationToken cancellationToken)
        {
            var task = new Task<Role>(() =>
            {
                Role role = null;
                // A non-numeric id such as "abc" returns null without calling Auth.
                if (long.TryParse(roleId, out var id))
                {
                    role = Auth.GetRole(id);
                }

                return role;
            });
            task.Start();
            return task;
        }

        public Task<Role> FindByNameAsync(string normalizedRoleName, CancellationToken cancellationToken)
        {
            var task = new Task<Role>(() =>
            {
                try
                {
                    // Every role is loaded and scanned. First throws InvalidOperationException
                    // when nothing matches, which becomes null (not found). The case-insensitive
                    // comparison lets an upper-case normalized name match the stored name.
                    return Auth.LoadRoles().First(r =>
                        r.Name.Equals(normalizedRoleName, JaldaLinContext.Comparers.CaseInsensitiveStringComparison));
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            });
            task.Start();
            return task;
        }

        public Task<string> GetNormalizedRoleNameAsync(Role role, CancellationToken cancellationToken)
        {
            // ToUpper uses the current culture.
            var task = new Task<string>(() => role.Name.ToUpper());
            task.Start();
            return task;
        }

        public Task<string> GetRoleIdAsync(Role role, CancellationToken cancellationToken)
        {
            var task = new Task<string>(() => role.Id.ToString());
            task.Start();
            return task;
        }

        public Task<string> GetRoleNameAsync(Role role, CancellationToken cancellationToken)
        {
            var task = new Task<string>(() => role.Name);
            task.Start();
            return task;
        }

        public Task SetNormalizedRoleNameAsync(Role role, string normalizedName, CancellationToken cancellationToken)
        {
            // Role keeps a single name, so the normalized form overwrites Name, and
            // GetRoleNameAsync then returns the normalized form.
            role.Name = normalizedName;
            return Task.CompletedTask;
        }

        public Task SetRoleNameAsync(Role role, string roleName, CancellationToken cancellationToken)
        {
            role.Name = roleName;
            return Task.CompletedTask;
        }

        public Task<IdentityResult> UpdateAsync(Role role, CancellationToken cancellationToken)
        {
            var task = new Task<IdentityResult>(() =>
            {
                // This is the same SaveRole call that CreateAsync makes.
                Auth.SaveRole(role);
                return IdentityResult.Success;
            });
            task.Start();
            return task;
        }
    }
}
