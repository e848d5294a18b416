/*
 * Looks up User rows by user name, normalized email or Id, and writes a changed User back. Each
 * lookup opens its own connection for reading, selects every column of the User table with one
 * equality condition, and returns the first loaded row. Update instead uses a connection and an
 * optional transaction supplied by the caller, building the UPDATE from the object's key and the
 * schema in DbInfo. All constructors pass the same three flags to the base persister.
 */
using Selmerel.Oql;
using Selmerel.Core;
using System.Data;

namespace Selmerel.Transfer
{
    public class AUserPersister : DbPersisterWithParams<User>
    {
        public AUserPersister() : base(null, false, false, true)
        {

        }
        public AUserPersister(DatabaseInfo dbInfo) : base(
            dbInfo, false, false, true)
        {

        }
        public AUserPersister(ICreatesConnection host) : base(
            host.DbInfo, false, false, true)
        {

        }

        public User GetUserInfoByUserName(string userName)
        {
            using (IDbConnection connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait))
            {
                var query = new SqlQuery();
                query.Select = new SqlSelect();
                query.Select.AddStar(null);
                query.From = new SqlFrom(new TableInfo("User"), null);
                // The name is lowercased before comparison, so a match depends on stored user
                // names being lowercase or on a case-insensitive collation. A null userName throws
                // here, after the connection has opened; the using block still disposes it.
                query.Where.AddBinaryExpression("UserName", userName.ToLower(), SqlBinaryOperatorType.Equal, "");
                return LoadFirst(query, connection, null);
            }
        }

        public User GetUserInfoByEmail(string userEmail)
        {
            using (IDbConnection connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait))
            {
                var query = new SqlQuery();
                query.Select = new SqlSelect();
                query.Select.AddStar(null);
                query.From = new SqlFrom(new TableInfo("User"), null);
                // The email is uppercased to compare against the normalized column. A null email
                // throws here, the same as a null user name in the lookup above.
                query.Where.AddBinaryExpression("NormalizedEmailAddress", userEmail.ToUpper(), SqlBinaryOperatorType.Equal, "");
                return LoadFirst(query, connection, null);
            }
        }

        public User GetUserInfoById(long id)
        {
            using (IDbConnection connection = CreateAndOpenConnection(HostConnectionUsage.ReadWait))
            {
                var query = new SqlQuery();
                query.Select = new SqlSelect();
                query.Select.AddStar(null);
                query.From = new SqlFrom(new TableInfo("User"), null);
                query.Where.AddBinaryExpression("Id", id, SqlBinaryOperatorType.Equal, "");
                return LoadFirst(query, connection, null);
            }
        }
        /// <summary>
        /// Returns whatever RunSqlNonQuery reports for the statement; passing a transaction enlists
        /// the update in the caller's unit of work.
        /// </summary>
        public int Update(User obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            SqlUpdate sqlUpdate = SqlDomBuilder.BuildUpdateCodeDomWithKeyAndSchema(obj, DbInfo.Schema);
            return RunSqlNonQuery(sqlUpdate, connection, transaction);
        }
        /// <summary>
        /// Discards the result of Update and never passes a transaction.
        /// </summary>
        public void UpdateUser(User user, IDbConnection connection)
        {
            Update(user, connection);
        }
    }
}
