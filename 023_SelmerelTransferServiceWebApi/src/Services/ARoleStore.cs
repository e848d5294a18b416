/*
 * Role store for ASP.NET Core Identity that keeps roles through the authorization server of the
 * shared transfer server. Reads and saves run as started tasks that wrap synchronous Auth calls.
 * The name setters only change the Role object in memory, and changes reach storage through
 * CreateAsync or UpdateAsync, which both call SaveRole.
 */
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Identity;
using Selmerel.Core;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.TransferServiceWebApi.Services
{
	public class ARoleStore : IRoleStore<Role>
	{
		/// <summary>
		/// Taken from the application's bootstrap once, when the store is constructed; Auth reads
		/// Server.Auth each time it is used.
		/// </summary>
		TransferServer Server = Startup.Bootstrap.TransferServer;
		IAuthorizationServer Auth => Server.Auth;

		public Task<IdentityResult> CreateAsync(Role role, CancellationToken cancellationToken)
		{
			// Each method builds a cold task and starts it, so the synchronous call runs on a task
			// scheduler and the caller receives a running task.
			Task<IdentityResult> task = new Task<IdentityResult>(() =>
			{

				Auth.SaveRole(role);

				return IdentityResult.Success;
			});

			task.Start();

			return task;

		}

		public Task<IdentityResult> DeleteAsync(Role role, CancellationToken cancellationToken)
		{
			Task<IdentityResult> task = new Task<IdentityResult>(() =>
			{

				Auth.DeleteRole(role.Id);

				return IdentityResult.Success;
			});

			task.Start();

			return task;
		}

		public void Dispose()
		{
			//nop
		}

		public Task<Role> FindByIdAsync(string roleId, CancellationToken cancellationToken)
		{
			Task<Role> task = new Task<Role>(() =>
			{
				Role u = null;

				long lid;
				// Ids that do not parse as long give null without a lookup: "abc" returns null,
				// while "42" calls GetRole(42).
				if (long.TryParse(roleId, out lid))
				{
					u = Auth.GetRole(lid);
				}

				return u;

			});

			task.Start();

			return task;
		}

		public Task<Role> FindByNameAsync(string normalizedRoleName, CancellationToken cancellationToken)
		{
			Task<Role> task = new Task<Role>(() =>
			{
				try
				{
					// First throws InvalidOperationException when no role matches, and the catch
					// turns that into null, the result Identity expects for a missing role; all
					// roles are loaded for each lookup.
					return Auth.LoadRoles().First(r => r.Name.Equals(normalizedRoleName, JaldaLinContext.CaseInsensitiveStringComparison));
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
			Task<string> task = new Task<string>(() =>
			{
				// ToUpper uses the current culture, so "admin" gives "ADMIN".
				return role.Name.ToUpper();
			});

			task.Start();

			return task;
		}

		public Task<string> GetRoleIdAsync(Role role, CancellationToken cancellationToken)
		{
			Task<string> task = new Task<string>(() =>
			{
				return role.Id.ToString();
			});

			task.Start();

			return task;
		}

		public Task<string> GetRoleNameAsync(Role role, CancellationToken cancellationToken)
		{
			Task<string> task = new Task<string>(() =>
			{
				return role.Name;
			});

			task.Start();

			return task;
		}

		public Task SetNormalizedRoleNameAsync(Role role, string normalizedName, CancellationToken cancellationToken)
		{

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
			Task<IdentityResult> task = new Task<IdentityResult>(() =>
			{

				Auth.SaveRole(role);

				return IdentityResult.Success;
			});

			task.Start();

			return task;
		}
	}
}
