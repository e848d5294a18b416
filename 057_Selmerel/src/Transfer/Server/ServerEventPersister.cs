/*
 * Stores ServerEvent rows and purges old rows in batches. Filter queries read with a NOLOCK hint.
 * DeleteOlderEvents and DeleteOlderRecords build one chunk-limited delete of rows whose CreateDtTm
 * is older than the given number of days. For SQL Server and Athena they use an id-in-subquery
 * form, and a plain WHERE form for other providers. They then run the same command until a batch
 * removes fewer rows than the chunk size, and any failure is rethrown as TransferException.
 */
#nullable enable
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server;

public class ServerEventPersister : DbPersisterWithParams<ServerEvent>
{
    private readonly IServerComponentHost Host;

    public ServerEventPersister(IServerComponentHost host)
        : base(host.DbInfo)
    {
        Host = host;
    }

    /// <summary>
    /// The configured PurgeChunkSize, or 10,000 when the host or configuration is missing, but
    /// never below 1000: a setting of 500 gives 1000, and 50,000 stays 50,000.
    /// </summary>
    private int DeleteChunkSize => Math.Max(1000, Host?.ConnectProperties?.ConfigParameters?.PurgeChunkSize ?? 10_000);

    protected override void UpdateFilterQueryDom(SqlQuery queryDom)
    {
        queryDom.From.AddHints(new[] { "NOLOCK" });
    }

    public int DeleteOlderEvents(int numberOfDays)
    {
        var deleteChunk = DeleteChunkSize;

        try
        {
            // The cutoff is fixed when the statement is built, so every batch deletes against the
            // same moment.
            var deleteStatement = Provider.SqlProvider is DataProviderType.SqlServer or DataProviderType.Athena
                ? BuildDeleteWithSubquery(numberOfDays, deleteChunk, "ServerEvent")
                : BuildDeleteWithWhere(numberOfDays, deleteChunk, "ServerEvent");

            var sql = Host.DbInfo.GenerateSql(deleteStatement);
            var totalRecordsDeleted = 0;

            using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Clustering);
            using var command = Host.DbInfo.GetProvider().CreateCommand(sql, connection);

            command.CommandTimeout = Host.DbInfo.CommandTimeOut;
            int recordsDeleted;
            do
            {
                recordsDeleted = Host.DbInfo.GetProvider().ExecuteNonQuery(command);
                totalRecordsDeleted += recordsDeleted;
            } while (recordsDeleted >= deleteChunk);

            return totalRecordsDeleted;
        }
        catch (Exception ex)
        {
            // Wraps every failure, including opening the connection and generating SQL, keeping
            // the original as the inner exception.
            throw new TransferException(ex.Message, ex);
        }
    }

    public int DeleteOlderRecords(int numberOfDays, string tableName)
    {
        var deleteChunk = DeleteChunkSize;
        try
        {
            // Here the subquery selects LogId instead of Id, so the target table must have LogId
            // and CreateDtTm columns.
            var deleteStatement = Provider.SqlProvider is DataProviderType.SqlServer or DataProviderType.Athena
                ? BuildDeleteWithSubquery(numberOfDays, deleteChunk, tableName, "LogId")
                : BuildDeleteWithWhere(numberOfDays, deleteChunk, tableName);

            var sql = Host.DbInfo.GenerateSql(deleteStatement);
            var totalRecordsDeleted = 0;

            using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Clustering);
            using var command = Host.DbInfo.GetProvider().CreateCommand(sql, connection);
            command.CommandTimeout = Host.DbInfo.CommandTimeOut;

            int recordsDeleted;
            do
            {
                recordsDeleted = Host.DbInfo.GetProvider().ExecuteNonQuery(command);

                totalRecordsDeleted += recordsDeleted;
            } while (recordsDeleted >= deleteChunk);

            return totalRecordsDeleted;
        }
        catch (Exception ex)
        {
            throw new TransferException(ex.Message, ex);
        }
    }

    // DELETE TOP (${chunkNumber}) FROM ServerEvent WHERE CreateDtTm < '${date}'
    private static SqlDelete BuildDeleteWithWhere(int numberOfDays, int deleteChunk, string tableName)
    {
        var deleteQuery = new SqlDelete
        {
            Topn = new SqlTopn(deleteChunk),
            From = new() { Table = new SqlTable { Name = tableName } }
        };

        // A numberOfDays of 0 targets every row created before the current UTC time.
        var lastCreatedDate = DateTime.UtcNow.AddDays(-numberOfDays);
        deleteQuery.Where.AddBinaryExpression("CreateDtTm", lastCreatedDate, SqlBinaryOperatorType.LessThan);
        return deleteQuery;
    }

    // DELETE TOP (${chunkNumber}) FROM [ServerEvent] 
    // WHERE Id IN (SELECT Id FROM [ServerEvent] WHERE CreateDtTm < '${date}');
    private static SqlDelete BuildDeleteWithSubquery(int numberOfDays, int deleteChunk, string tableName,
                                                     string idColumnName = "Id")
    {
        var lastCreatedDate = DateTime.UtcNow.AddDays(-numberOfDays);

        var queryColumn = new SqlQuery(tableName);
        queryColumn.Select.AddColumn(idColumnName);
        queryColumn.Where.AddBinaryExpression("CreateDtTm", lastCreatedDate, SqlBinaryOperatorType.LessThan);

        // TOP caps how many of the matching ids a single execution removes, which is what makes
        // the loop in the callers run in batches.
        var deleteQuery = new SqlDelete { Table = new SqlTable { Name = tableName }, Topn = new SqlTopn(deleteChunk) };

        deleteQuery.Where.AddBinaryExpression(
            new SqlColumn(idColumnName),
            new SqlSubquery(queryColumn),
            SqlBinaryOperatorType.In
        );

        return deleteQuery;
    }
}
