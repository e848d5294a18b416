using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer.Server.Components.Authorization
{
    /// <summary>
    /// Class for authorization related database operations.
    /// </summary>
    public class AuthPersister : IAuthPersister
    {
        AuthorizationProvider AuthorizationProvider { get; }

        DatabaseInfo DbInfo { get; }

        IServerComponentHost Host { get; }

        /// <summary>
        /// Handles the user table directly, while AuthorizationProvider serves reads and holds the
        /// user cache.
        /// </summary>
        UserInfoPersister UserPersister { get; }

        /// <summary>
        /// Creates a new instance of <see cref="AuthPersister"/> class.
        /// </summary>
        /// <param name="host"></param>
        public AuthPersister(IServerComponentHost host)
        {
            AuthorizationProvider ??= new AuthorizationProvider(host);
            Host = host;
            DbInfo = host.DbInfo;
            UserPersister = new UserInfoPersister(host);
        }

        /// <summary>
        /// Creates a new instance of <see cref="AuthPersister"/> class.
        /// </summary>
        /// <param name="dbInfo"></param>
        public AuthPersister(DatabaseInfo dbInfo)
        {
            // This constructor leaves Host null, so connections are opened from the database info
            // instead.
            AuthorizationProvider ??= new AuthorizationProvider(dbInfo);
            DbInfo = dbInfo;
            UserPersister = new UserInfoPersister(dbInfo);
        }

        /// <summary>
        /// Gets a user from database.
        /// </summary>
        /// <param name="name">The name of the user.</param>
        /// <returns>The <see cref="User"/> object.</returns>
        public User GetUser(string name)
        {
            return AuthorizationProvider.GetUser(name);
        }

        /// <summary>
        /// Gets a user from the database using the email address
        /// </summary>
        /// <param name="email">The email address of the user to retrieve</param>
        /// <returns>The <see cref="User"/> object.</returns>
        public User GetUserByEmail(string email)
        {
            return AuthorizationProvider.GetUserByEmail(email);
        }

        /// <summary>
        /// Gets a user from database.
        /// </summary>
        /// <param name="userId">The id of the user.</param>
        /// <returns>The <see cref="User"/> object.</returns>
        public User GetUser(long userId)
        {
            return AuthorizationProvider.GetUser(userId);
        }

        /// <summary>
        /// Saves a user to database.
        /// </summary>
        /// <param name="user">The user to save.</param>
        public void SaveUser(User user)
        {
            using var conn = CreateAndOpenConnection(HostConnectionUsage.Admin);
			// An id of zero or less marks a user not yet stored, which is inserted; any other id
			// is updated.
			if (user.Id <= 0)
            {
				UserPersister.Save(user, conn);
            }
            else
            {
				UserPersister.Update(user, conn);
                // The cached user is dropped after the update so later reads through the provider
                // see the new values.
                AuthorizationProvider.RemoveUserCache(user);
            }
        }


        ///<inheritdoc/>
        public User LoadUser(long id)
        {
            using var conn = CreateAndOpenConnection(HostConnectionUsage.Admin);

			return UserPersister.Load(id, conn);
        }

        /// <summary>
        /// Loads all <see cref="User"/> objects that match the given filter.
        /// </summary>
        /// <param name="filter">The filter to apply.</param>
        /// <returns>Array of <see cref="User"/> objects.</returns>
        public User[] LoadUsers(UserQueryFilter filter)
        {
            using var conn = CreateAndOpenConnection(HostConnectionUsage.Admin);

            // The result is copied into an array before the connection is disposed at the end of
            // the method.
            return UserPersister.Query(filter, conn).ToArray();
        }

        ///<inheritdoc/>
        public void DeleteUser(long id)
        {
            // The user is read and evicted from the cache before the row is deleted, while it can
            // still be found.
            AuthorizationProvider.RemoveUserCache(GetUser(id));
            using var conn = CreateAndOpenConnection(HostConnectionUsage.Admin);

			UserPersister.DeleteWithKey(id, conn);
        }

        IDbConnection CreateAndOpenConnection(HostConnectionUsage usage = HostConnectionUsage.OltpAndOlap)
        {
            // Uses the host's connection when a host was given, otherwise falls back to the
            // database info.
            return Host?.CreateAndOpenConnection(usage)
                ?? DbInfo.CreateAndOpenConnection(usage);
        }
    }
}
