/*
 * Reads and updates the ServerHealthInfo table that servers use to see each other. A server claims
 * rows left in PresumedFailed with AcquireNextFailedSserver, which writes its own name as failover
 * handler, and hands its claims back with ReleaseFailover. DeleteInactiveServers removes rows
 * whose last check-in is more than ten days old. GetActiveServers and IsServerAlive look up
 * Running rows on their own connections opened from the passed DatabaseInfo.
 */
#nullable enable
using System.Data;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server;

public class ServerHealthInfoPersister : DbPersisterWithParams<ServerHealthInfo>
{
    /// <summary>
    /// Built once and reused, so every acquisition matches only rows whose Status is
    /// PresumedFailed.
    /// </summary>
    private readonly SqlExpression Where;

    public ServerHealthInfoPersister(DatabaseInfo dbInfo)
        : base(dbInfo)
    {
        Where = SqlBinaryOperator.Create("Status", ServerStatus.PresumedFailed.ToString());
    }

    /// <summary>
    /// Runs on the caller's connection and transaction; the update writes this host's name as
    /// FailoverHandler and keeps the status PresumedFailed.
    /// </summary>
    public ServerHealthInfo? AcquireNextFailedSserver(IServerComponentHost host, IDbConnection connection,
        IDbTransaction transaction)
    {
        var model = new ServerHealthInfo
        {
            Status = ServerStatus.PresumedFailed,
            FailoverHandler = host.Name
        };
        return UpdateAndLoadFirst(model, Where, connection, transaction);
    }

    /// <summary>
    /// Clears the handler on every row held by the given name and leaves the status at
    /// PresumedFailed, so those rows match the acquisition filter again; returns the number of rows
    /// changed. The transaction may be null.
    /// </summary>
    public int ReleaseFailover(string failoverHandler, IDbConnection connection, IDbTransaction? transaction)
    {
        try
        {
            var update = new SqlUpdate("ServerHealthInfo");
            update.AddSet(nameof(ServerHealthInfo.FailoverHandler), null);
            update.AddSet(nameof(ServerHealthInfo.Status), ServerStatus.PresumedFailed.ToString());

            update.Where.AddBinaryExpression(
                nameof(ServerHealthInfo.FailoverHandler),
                failoverHandler,
                SqlBinaryOperatorType.Equal);

            var sql = DbInfo.CreateSqlCodeGenerator(update).GenerateSql();
            return Provider.ExecuteNonQuery(sql, connection, transaction);
        }
        catch (DbProviderException e)
        {
            throw new TransferException(e.Message, e);
        }
    }

    public int DeleteInactiveServers(IDbConnection connection)
    {
        // Rows that last checked in more than ten days before the current UTC time are deleted.
        var date = DateTime.UtcNow.AddDays(-10);
        var deleteQuery = new SqlDelete("ServerHealthInfo");
        deleteQuery.Where.AddBinaryExpression(nameof(ServerHealthInfo.LastCheckIn), date, SqlBinaryOperatorType.LessThan);

        var deleteStatement = DbInfo.CreateSqlCodeGenerator(deleteQuery).GenerateSql();
        // Only the execution is inside the try, so only provider errors raised while running the
        // delete become TransferException.
        try
        {
            return Provider.ExecuteNonQuery(deleteStatement, connection);
        }
        catch (DbProviderException e)
        {
            throw new TransferException(e.Message, e);
        }
    }

    /// <summary>
    /// Returns the ServerName and Status of Running rows, read with a NOLOCK hint.
    /// </summary>
    private string GetActiveServerQuery(DatabaseInfo dbInfo)
    {
        var query = new SqlQuery
        {
            From =
                {
                    Table = new SqlTable { Name = "ServerHealthInfo" }
                }
        };
        query.Select.AddColumn("ServerName");
        query.Select.AddColumn("Status");
        query.From.AddHints(new[] { "NOLOCK" });

        query.Where.AddExpression(
            new SqlBinaryOperator
            {
                Left = new SqlColumn { Name = "Status" },
                Operator = SqlBinaryOperatorType.Equal,
                Right = new SqlConstant
                {
                    DataType = DataType.String,
                    Value = ServerStatus.Running.ToString()
                }
            }, SqlBinaryOperatorType.And);

        return dbInfo.CreateSqlCodeGenerator(query).GenerateSql();
    }

    public IEnumerable<ClusterServer> GetActiveServers(DatabaseInfo dbInfo)
    {
        try
        {
            var provider = dbInfo.GetProvider();
            var sql = GetActiveServerQuery(dbInfo);

            using var connection = dbInfo.CreateAndOpenConnection();
            using var dbCommand = provider.CreateCommand(sql, connection);

            dbCommand.CommandTimeout = dbInfo.CommandTimeOut;
            using var reader = dbInfo.GetProvider().ExecuteReader(dbCommand);

            // ToList drains the lazy reader loop before the using declarations close the reader
            // and the connection.
            return GetActiveServers(reader).ToList();
        }
        catch (DbProviderException e)
        {
            throw new TransferException(e);
        }
    }

    private IEnumerable<ClusterServer> GetActiveServers(IDataReader reader)
    {
        while (reader.Read())
        {
            var serverUri = reader.GetString(0);
            var status = reader.GetString(1);

            // Only names containing a colon are kept, so "host:8080" becomes a ClusterServer while
            // "host" or a null name is skipped.
            if (serverUri?.Contains(":") == true)
                yield return new()
                {
                    ServerUri = serverUri,
                    Status = status
                };
        }
    }

    private string GetIsServerAliveQuery(string serverName, DatabaseInfo dbInfo)
    {
        var query = new SqlQuery
        {
            From =
                {
                    Table = new SqlTable { Name = "ServerHealthInfo" }
                }
        };

        query.From.AddHints(new[] { "NOLOCK" });
        query.Select.AddColumn("Id");

        query.Where.AddBinaryExpression("ServerName", serverName, SqlBinaryOperatorType.Equal);
        query.Where.AddBinaryExpression("Status", ServerStatus.Running.ToString(), SqlBinaryOperatorType.Equal);

        return dbInfo.CreateSqlCodeGenerator(query).GenerateSql();
    }


    public bool IsServerAlive(string serverName, DatabaseInfo dbInfo)
    {
        var sql = GetIsServerAliveQuery(serverName, dbInfo);
        return RunBooleanScalar(dbInfo, sql);
    }

    private bool RunBooleanScalar(DatabaseInfo dbInfo, string sql)
    {
        try
        {
            using var connection = dbInfo.CreateAndOpenConnection();
            var result = Provider.ExecuteScalar(sql, connection);
            // Any non-null first value, the Id of a Running row with that name, counts as alive;
            // no matching row gives false.
            return result != null;
        }
        catch (Exception exception)
        {
            throw new TransferException(exception);
        }
    }
}
