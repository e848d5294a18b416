/*
 * User store for ASP.NET Core Identity covering ids, names, password hashes and email, backed by
 * the authorization server of the shared transfer server. Lookups and reads run as started tasks
 * around synchronous Auth calls, while setters only change the User object in memory and finish at
 * once. Nothing is persisted until CreateAsync or UpdateAsync calls SaveUser, which UserManager
 * does after applying setters.
 */
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Identity;
using Selmerel.Core;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.TransferServiceWebApi.Services
{
	public class AUserStore : IUserStore<User>, IUserPasswordStore<User>, IUserEmailStore<User>, IQueryableUserStore<User>
	{

		/// <summary>
		/// Read from the bootstrap when the store is constructed; Auth is looked up through it on
		/// every access.
		/// </summary>
		TransferServer Server = Startup.Bootstrap.TransferServer;
		IAuthorizationServer Auth => Server.Auth;

		/// <summary>
		/// Loads every user matching a default filter into memory on each read, so LINQ applied to
		/// Users runs over that list rather than in storage.
		/// </summary>
		public IQueryable<User> Users => Auth.LoadUsers(new UserQueryFilter ()).AsQueryable();
		

		public Task<IdentityResult> CreateAsync(User user, CancellationToken cancellationToken)
		{

			Task<IdentityResult> task = new Task<IdentityResult>(() =>
			{

				Auth.SaveUser(user);

				return IdentityResult.Success;
			});

			task.Start();

			return task;
		}

		public Task<IdentityResult> DeleteAsync(User user, CancellationToken cancellationToken)
		{

			Task<IdentityResult> task = new Task<IdentityResult>(() =>
			{

				Auth.DeleteUser(user.Id);

				return IdentityResult.Success;
			});

			task.Start();

			return task;
		}

		public void Dispose()
		{
			//nop
		}

		public Task<User> FindByIdAsync(string userId, CancellationToken cancellationToken)
		{
			Task<User> task = new Task<User>(() =>
			{
				User u = null;

				long lid;
				// A non-numeric id such as "x1" yields null without calling Auth, while "17" looks
				// up GetUser(17).
				if (long.TryParse(userId, out lid))
				{
					u = Auth.GetUser(lid);
				}

				return u;

			});

			task.Start();

			return task;
		}

		public Task<string> GetNormalizedUserNameAsync(User user, CancellationToken cancellationToken)
		{
			Task<string> task = new Task<string>(() =>
			{
				// Upper-cases with the current culture, so "alice" normalizes to "ALICE".
				return user.UserName.ToUpper();
			});

			task.Start();

			return task;
		}

		public Task<string> GetUserIdAsync(User user, CancellationToken cancellationToken)
		{
			Task<string> task = new Task<string>(() =>
			{
				// The id is taken from the user object itself.
				return user.Id.ToString();
			});

			task.Start();

			return task;

		}

		public Task<User> FindByNameAsync(string normalizedUserName, CancellationToken cancellationToken)
		{
			Task<User> task = new Task<User>(() =>
			{
				// The normalized name goes to the string overload of GetUser unchanged; what it
				// matches on is decided by Auth.
				return Auth.GetUser(normalizedUserName);
			});

			task.Start();

			return task;

		}

		public Task<string> GetUserNameAsync(User user, CancellationToken cancellationToken)
		{
			Task<string> task = new Task<string>(() =>
			{
				return user.UserName;
			});

			task.Start();

			return task;
		}

		public Task SetNormalizedUserNameAsync(User user, string normalizedName, CancellationToken cancellationToken)
		{

			user.Name = normalizedName;

			return  Task.CompletedTask;
		}

		public Task SetUserNameAsync(User user, string userName, CancellationToken cancellationToken)
		{
			user.UserName = userName;

			return Task.CompletedTask;
		}

		public Task<IdentityResult> UpdateAsync(User user, CancellationToken cancellationToken)
		{

			Task<IdentityResult> task = new Task<IdentityResult>(() =>
			{

				Auth.SaveUser(user);

				return IdentityResult.Success;
			});

			task.Start();

			return task;
		}
		public Task SetPasswordHashAsync(User user, string passwordHash, CancellationToken cancellationToken)
		{
			// UserManager passes an already hashed value here, and it stays only on the object
			// until the next save.
			user.PasswordHash = passwordHash;

			return Task.CompletedTask;
		}

		public Task<string> GetPasswordHashAsync(User user, CancellationToken cancellationToken)
		{

			Task<string> task = new Task<string>(() =>
			{
				return user.PasswordHash;
			});

			task.Start();

			return task;
		}

		public Task<bool> HasPasswordAsync(User user, CancellationToken cancellationToken)
		{

			Task<bool> task = new Task<bool>(() =>
			{
				// A hash that is null, empty or only whitespace counts as no password.
				return !string.IsNullOrWhiteSpace(user.PasswordHash);
			});

			task.Start();

			return task;

		}

		//Email

		public Task SetEmailAsync(User user, string email, CancellationToken cancellationToken)
		{
			user.EmailAddress = email;

			return Task.CompletedTask;
		}

		public Task<string> GetEmailAsync(User user, CancellationToken cancellationToken)
		{
			Task<string> task = new Task<string>(() =>
			{
				return user.EmailAddress;
			});

			task.Start();

			return task;
		}

		public Task<bool> GetEmailConfirmedAsync(User user, CancellationToken cancellationToken)
		{

			Task<bool> task = new Task<bool>(() =>
			{
				return user.EmailConfirmed;
			});

			task.Start();

			return task;
		}

		public Task SetEmailConfirmedAsync(User user, bool confirmed, CancellationToken cancellationToken)
		{
			user.EmailConfirmed = confirmed;

			return Task.CompletedTask;
		}

		public Task<User> FindByEmailAsync(string normalizedEmail, CancellationToken cancellationToken)
		{
			Task<User> task = new Task<User>(() =>
			{
				// Filters by the stored normalized email and takes the first match, or null when
				// there is none; duplicates resolve to whichever user Auth returns first.
				return Auth.LoadUsers(new UserQueryFilter() { NormalizedEmailAddress = normalizedEmail }).FirstOrDefault();

			});

			task.Start();

			return task;

		}

		public Task<string> GetNormalizedEmailAsync(User user, CancellationToken cancellationToken)
		{
			Task<string> task = new Task<string>(() =>
			{
				// Returns the stored value as it is, unlike GetNormalizedUserNameAsync, which
				// computes its result.
				return user.NormalizedEmailAddress;
			});

			task.Start();

			return task;
		}

		public Task SetNormalizedEmailAsync(User user, string normalizedEmail, CancellationToken cancellationToken)
		{

			user.NormalizedEmailAddress = normalizedEmail;

			return Task.CompletedTask;
		}
	}
}
