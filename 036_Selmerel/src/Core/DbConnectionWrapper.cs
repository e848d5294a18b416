/*
 * Pairs a connection with its DatabaseInfo and converts implicitly to DbConnection; the
 * constructor's cast throws InvalidCastException for an IDbConnection that is not a DbConnection.
 */
using System.Data;
using System.Data.Common;

namespace Selmerel.Core;

public class DbConnectionWrapper
{
    public DbConnectionWrapper(IDbConnection connection, DatabaseInfo dbInfo)
    {
        Connection = (DbConnection)connection;
        DbInfo = dbInfo;
    }

    public DbConnection Connection { get; }
    public DatabaseInfo DbInfo { get; }

    public static implicit operator DbConnection(DbConnectionWrapper wrapper) => wrapper.Connection;
}
