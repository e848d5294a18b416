/*
 * Base persister that opens connections through an ICreatesConnection host when one is given, and
 * through DatabaseInfo otherwise; both constructors pass the same flags on to
 * DbPersisterWithParams.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class HostDbPersisterWithParams<T> : DbPersisterWithParams<T> where T: class
    {
        protected ICreatesConnection Host { get; }

        public HostDbPersisterWithParams(DatabaseInfo dbInfo, bool buildUpdateCommand = false, bool buildDeleteCommand = false, bool addUpdateDtTmToWhereClause = true)
            : base(dbInfo, buildUpdateCommand, buildDeleteCommand, addUpdateDtTmToWhereClause)
        {
        }

        public HostDbPersisterWithParams(ICreatesConnection host, bool buildUpdateCommand = false, bool buildDeleteCommand = false, bool addUpdateDtTmToWhereClause = true)
            : base(host.DbInfo, buildUpdateCommand, buildDeleteCommand, addUpdateDtTmToWhereClause)
        {
            Host = host;
        }

        protected override IDbConnection CreateAndOpenConnection(HostConnectionUsage usage = HostConnectionUsage.ReadOnly)
        {
            // With the DatabaseInfo constructor Host stays null, so DbInfo opens the connection.
            // The ?? also falls back to DbInfo if the host returns null.
            return Host?.CreateAndOpenConnection(usage) ?? DbInfo.CreateAndOpenConnection(usage);
        }
    }
}
