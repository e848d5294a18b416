/*
 * Base for schedule query builders. It holds the provider and a persister builder for
 * ScheduledJobTransfer, and builds the locked select and the claim update. The schedule filter is
 * left to subclasses through GetWhereCondition.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Scheduler.SqlBuilders;

public abstract class ScheduledJobsSqlBuilder
{
    protected readonly IDbProvider Provider;
    private readonly PersisterSqlCodeDomBuilder _loadSqlBuilder; 

    public abstract SqlBinaryOperator GetWhereCondition();

    protected ScheduledJobsSqlBuilder(DatabaseInfo dbInfo)
    {
        // A null dbInfo leaves Provider null here instead of throwing.
        Provider = dbInfo?.GetProvider();
        _loadSqlBuilder = new PersisterSqlCodeDomBuilder(typeof(ScheduledJobTransfer), dbInfo);
    }

    public SqlUpdate BuildClaimQuery(long taskId)
    {
        var whereExpression = GetWhereCondition(taskId);
        return BuildClaimQuery(whereExpression);
    }

    public SqlUpdate BuildClaimQuery(SqlBinaryOperator whereCondition)
    {
        var update = new SqlUpdate("ScheduledTask")
        {
            From = new SqlFrom { Table = new SqlTable("ScheduledTask") }
        };

        update.From.AddHints("UPDLOCK", "ROWLOCK");

        // The claim writes the current service name into ClaimedProcessId; a subclass condition
        // that requires ClaimedProcessId to be null then excludes the row on later reads.
        update.AddSet("ClaimedProcessId", new SqlConstant(JaldaLinContext.ServiceName));

        update.Where.AddExpression(whereCondition, SqlBinaryOperatorType.And);

        return update;
    }

    public SqlQuery BuildQuery(SqlBinaryOperator whereCondition)
    {
        // UPDLOCK and ROWLOCK take row update locks on what is read, and READPAST skips rows
        // another session already holds locked.
        var select = _loadSqlBuilder.BuildQueryCodeDom(typeof(ScheduledJobTransfer), whereCondition, null, new[] { "UPDLOCK", "ROWLOCK", "READPAST"  });

        select.OrderBy = new SqlOrderBy();
        select.OrderBy.AddColumn("ServerName", "ScheduledTask", true);

        return select;
    }

    /// <summary>
    /// With no alias the Id column is unqualified; for example, (7, "st") compares st.Id with 7.
    /// </summary>
    public SqlBinaryOperator GetWhereCondition(long id, string tableAlias = null)
    {
        return string.IsNullOrEmpty(tableAlias)
            ? SqlBinaryOperator.Create("Id", id)
            : SqlBinaryOperator.Create(tableAlias, "Id", id);
    }
}
