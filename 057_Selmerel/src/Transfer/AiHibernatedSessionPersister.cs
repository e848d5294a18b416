/*
 * Reads and writes AiHibernatedSessionInfo rows on behalf of SessionStateManager, which uses it
 * for lookups by AiAgentJobId, inserts and full-row updates. Each method opens its own connection,
 * disposed when the method returns, so separate calls share no connection. The delete and age
 * queries are built as SQL code trees with a HibernatedTime filter and turned into SQL by DbInfo's
 * code generator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer;

public class AiHibernatedSessionPersister : HostDbPersisterWithParams<AiHibernatedSessionInfo>
{
    public AiHibernatedSessionPersister(ICreatesConnection host) : base(host, true, true, true)
    {
    }

    public void SaveSessionInfo(AiHibernatedSessionInfo info)
    {
        // Write methods open LongLived connections, while the read methods open ShortLived ones.
        using var connection = CreateAndOpenConnection(HostConnectionUsage.LongLived);

        InsertWithParameters(info, false, connection, null);
    }

    public long? SaveSessionInfoAndGetId(AiHibernatedSessionInfo info)
    {
        using var connection = CreateAndOpenConnection(HostConnectionUsage.LongLived);

        return this.SaveScalar(info, connection);
    }

    /// <summary>
    /// Despite its name, the parameter is matched against the primary key, AiAgentJobId, not the
    /// SessionId column.
    /// </summary>
    public void DeleteSession(long sessionId)
    {
        using var connection = CreateAndOpenConnection(HostConnectionUsage.LongLived);

        var builder = new PersisterSqlCodeDomBuilder(typeof(AiHibernatedSessionInfo), DbInfo);
        var deleteStmt = builder.BuildDeleteWithPrimryKeyValue(typeof(AiHibernatedSessionInfo), sessionId);
        var sql = DbInfo.CreateSqlCodeGenerator(deleteStmt).GenerateSql();

        RunSqlNonQuery(sql, connection);
    }

    /// <summary>
    /// Loads by primary key AiAgentJobId. SessionStateManager checks the result for null to detect
    /// a missing row.
    /// </summary>
    public AiHibernatedSessionInfo GetSession(long sessionId)
    {
        using var connection = CreateAndOpenConnection(HostConnectionUsage.ShortLived);

        return Load(sessionId, connection);
    }

    public List<AiHibernatedSessionInfo> GetSessionsOlderThan(DateTime cutoff)
    {
        using var connection = CreateAndOpenConnection(HostConnectionUsage.ShortLived);

        var builder = new PersisterSqlCodeDomBuilder(typeof(AiHibernatedSessionInfo), DbInfo);
        var query = builder.BuildQueryCodeDom(typeof(AiHibernatedSessionInfo), false);
        // Only rows with HibernatedTime strictly before cutoff are returned, so a row hibernated
        // exactly at cutoff is left out.
        query.Where.AddExpression(
            new SqlBinaryOperator(
                new SqlColumn("HibernatedTime"),
                new SqlConstant(cutoff, DataType.Date),
                SqlBinaryOperatorType.LessThan
            ),
            SqlBinaryOperatorType.And
        );

        var sql = DbInfo.CreateSqlCodeGenerator(query).GenerateSql();

        using var cmd = Provider.CreateCommand(sql, connection);
        return RunSqlQuery(cmd).ToList();
    }

    public void UpdateSessionInfo(AiHibernatedSessionInfo info)
    {
        using var connection = CreateAndOpenConnection(HostConnectionUsage.LongLived);

        Update(info, connection);
    }

    /// <summary>
    /// The argument is matched against the primary key AiAgentJobId, not the JobId column.
    /// </summary>
    public bool SessionExists(long jobId)
    {
        using var connection = CreateAndOpenConnection(HostConnectionUsage.ShortLived);

        return Exists(jobId, connection);
    }

    public int CleanupOldSessions(int daysToKeep)
    {
        // For example, daysToKeep 30 gives a cutoff exactly 30 days before the current UTC time. A
        // value of 0 removes every row hibernated before now, and a negative value moves the
        // cutoff into the future.
        var cutoffDate = DateTime.UtcNow.AddDays(-daysToKeep);

        using var connection = CreateAndOpenConnection(HostConnectionUsage.LongLived);

        var builder = new PersisterSqlCodeDomBuilder(typeof(AiHibernatedSessionInfo), DbInfo);
        var delete = builder.BuildDeleteCodeDom(typeof(AiHibernatedSessionInfo));
        delete.Where.AddExpression(
            new SqlBinaryOperator(
                new SqlColumn("HibernatedTime"),
                new SqlConstant(cutoffDate, DataType.Date),
                SqlBinaryOperatorType.LessThan
            ),
            SqlBinaryOperatorType.And
        );

        var sql = DbInfo.CreateSqlCodeGenerator(delete).GenerateSql();

        // The count returned by the delete is passed straight back to the caller as the number of
        // rows removed.
        var rowsAffected = RunSqlNonQuery(sql, connection);

        return rowsAffected;
    }
}
