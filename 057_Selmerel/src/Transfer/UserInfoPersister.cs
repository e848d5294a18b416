/*
 * Reads and updates User records, and each method opens and disposes its own connection. The
 * lookup by id and the update use this persister's base operations. The lookups by user name and
 * by email go to an AUserPersister built from the same DatabaseInfo or host.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class UserInfoPersister : DbPersisterWithParams<User>
    {
        /// <summary>
        /// This stays null under the parameterless constructor, so GetUserByUserName and
        /// GetUserByEmail need one of the other constructors.
        /// </summary>
        private readonly AUserPersister _aUserPersister;

        public UserInfoPersister() 
            : base(null, false, false, true)
        {
        }

        public UserInfoPersister(DatabaseInfo dbInfo) : base(dbInfo , false, false , true)
        {
            _aUserPersister = new AUserPersister(dbInfo);
        }
        
        public UserInfoPersister(ICreatesConnection host) : base(host.DbInfo , false, false , true)
        {
            _aUserPersister = new AUserPersister(host);
        }

        public User GetUserById(long id)
        {
            using (var connection = CreateAndOpenConnection(HostConnectionUsage.ThreadSafeReader))
            {
                var query = Load(id , connection);
                return query;
            }
        }

        public User GetUserByUserName(string name)
        {
            using (CreateAndOpenConnection(HostConnectionUsage.ThreadSafeReader))
            {
                return _aUserPersister.GetUserInfoByUserName(name);
            }
        }

        public User GetUserByEmail(string email)
        {
            using (CreateAndOpenConnection(HostConnectionUsage.ThreadSafeReader))
            {
                return _aUserPersister.GetUserInfoByEmail(email);
            }
        }

        public void UpdateUser(User user)
        {
            // The update uses a WriterTemp connection, unlike the reader connections of the
            // lookups, and passes no transaction.
            using (var connection = CreateAndOpenConnection(HostConnectionUsage.WriterTemp))
            {
                Update(user, connection , null);
            }
        }
    }
}
