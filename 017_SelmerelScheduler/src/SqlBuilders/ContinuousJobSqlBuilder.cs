/*
 * Builds the query that finds continuous schedules ready to run. The base schedule select is
 * re-aliased to "st" and left-joined to each task's highest JobInfo id through a grouped derived
 * table, then to that JobInfo row. It is then filtered so only tasks whose latest job is finished,
 * held or absent remain. GetWhereCondition supplies the caller's filter. BuildSelectQuery must run
 * its steps in the order shown, since the select items, join keys and conditions all name the "st"
 * alias set in the first step.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Scheduler.SqlBuilders;

public sealed class ContinuousJobSqlBuilder : SchedulesSqlBuilder
{
    /// <summary>
    /// Alias given to the schedule table; select items, join keys and the schedule condition all
    /// refer to it, so it must stay in step with them.
    /// </summary>
    public const string ScheduledTaskAlias = "st";

    /// <summary>
    /// Alias of the derived table holding each task's highest JobInfo id; the JobId select item and
    /// both joins refer to it.
    /// </summary>
    private const string MaxJobIdAlias = "mji";

    public ContinuousJobSqlBuilder(DatabaseInfo dbInfo) : base(dbInfo)
    {
    }

    /// <summary>
    /// The inactive-job condition is ANDed after the caller's condition, so a task must pass both
    /// to be returned.
    /// </summary>
    public override SqlQuery BuildSelectQuery(SqlExpression whereCondition)
    {
        var select = base.BuildSelectQuery(whereCondition);

        SetScheduleTableAlias(select);

        AddScheduleTableAliasToSelectItems(select);

        AddMaxJobIdSubQuery(select);

        AddJobInfoJoins(select);

        select.Where.AddExpression(GetInActiveJobCondition(), SqlBinaryOperatorType.And);

        return select;
    }

    /// <summary>
    /// Matches active "Continuous" schedules whose ClaimedProcessId is null, so a task already
    /// claimed by a process is skipped; the pair is then passed through
    /// GetNextRuntimeLessThanExpression and that result is returned.
    /// </summary>
    public override SqlBinaryOperator GetWhereCondition()
    {
        var scheduleCondition = BuildIsActiveAndScheduleTypeCondition("Continuous", ScheduledTaskAlias);
        var nonClaimedCondition = BuildNonClaimedCondition();

        var combinedCondition = new SqlBinaryOperator(scheduleCondition, nonClaimedCondition, SqlBinaryOperatorType.And);

        return GetNextRuntimeLessThanExpression(combinedCondition);
    }

    private SqlExpression BuildRunOnServerCondition()
    {
        var serverNameIsNull = new SqlBinaryOperator(new SqlColumn("ServerName", ScheduledTaskAlias), new SqlNull(),
            SqlBinaryOperatorType.Is);

        var serverNameMatches = new SqlBinaryOperator(new SqlColumn("ServerName", ScheduledTaskAlias),
            new SqlConstant(EndpointBaseUrl.ServerNameWithoutTenant, DataType.String), SqlBinaryOperatorType.Equal);

        return new SqlBinaryOperator(serverNameIsNull, serverNameMatches, SqlBinaryOperatorType.Or);
    }

    private SqlBinaryOperator BuildNonClaimedCondition()
    {
        return new SqlBinaryOperator(new SqlColumn("ClaimedProcessId", ScheduledTaskAlias), new SqlNull(),
            SqlBinaryOperatorType.Is);
    }

    /// <summary>
    /// Only a plain SqlTable gets the alias; any other From source is left as it is.
    /// </summary>
    private void SetScheduleTableAlias(SqlQuery select)
    {
        if (select.From.Table is SqlTable table)
        {
            table.Alias = ScheduledTaskAlias;
        }
    }

    /// <summary>
    /// Columns from the base select move under "st", and "Id" is renamed ScheduledTaskId so it
    /// cannot clash with the JobId and JobInfo columns appended below. Only SqlSelectItemColumn
    /// items are rewritten; expression items are left alone.
    /// </summary>
    private void AddScheduleTableAliasToSelectItems(SqlQuery select)
    {
        foreach (var selectItem in select.Select.SelectItems.OfType<SqlSelectItemColumn>())
        {
            selectItem.Column.TableAlias = ScheduledTaskAlias;

            if (selectItem.Column.Name == "Id")
                selectItem.Alias = "ScheduledTaskId";
        }

        // JobId is read from the derived table, not from JobInfo, so it is null when the task has
        // no job rows.
        select.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = MaxJobIdAlias, Name = "Id" },
            Alias = "JobId"
        });

        select.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = "JobInfo", Name = "Status" },
            Alias = "Status"
        });

        select.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = "JobInfo", Name = "TotalRecordsWritten" }
        });

        select.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = "JobInfo", Name = "EndTime" }
        });

        select.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = "JobInfo", Name = "QueuedTime" }
        });
    }

    private void AddMaxJobIdSubQuery(SqlQuery select)
    {
        var subQuery = new SqlDerivedTable
        {
            Alias = MaxJobIdAlias,
            Sql = GetMaxIdQuery()
        };

        // A left outer join keeps tasks that have no JobInfo rows; for them mji.Id and every
        // JobInfo column come back null.
        var join = new SqlJoinEx
        {
            JoinType = SqlJoinType.LeftOuter,
            JoinQuery = subQuery,
            JoinKeys =
            {
                new SqlJoinKey(new SqlColumn("Id", ScheduledTaskAlias),
                    new SqlColumn("ScheduledTaskId", MaxJobIdAlias))
            }
        };

        select.AddJoin(join);
    }

    private void AddJobInfoJoins(SqlQuery select)
    {
        var jobHistoryJoin = new SqlJoinSimple("Id", MaxJobIdAlias, "Id", "JobInfo")
        {
            JoinType = SqlJoinType.LeftOuter
        };

        // JobInfo is read with NOLOCK, so this join takes no locks on job rows.
        jobHistoryJoin.JoinTable.AddHints("NOLOCK");

        select.AddJoin(jobHistoryJoin);
    }

    /// <summary>
    /// Yields SELECT ScheduledTaskId, Max(Id) AS Id FROM JobInfo GROUP BY ScheduledTaskId, one row
    /// per task. For example, jobs 5, 9 and 12 for task 3 give the row (3, 12).
    /// </summary>
    private static SqlBase GetMaxIdQuery()
    {
        var select = new SqlQuery();
        select.From = new SqlFrom { Table = new SqlTable("JobInfo") };
        select.Select.SelectItems.Add(new SqlSelectItemColumn(new SqlColumn("ScheduledTaskId")));

        var maxIdFunction = new SqlFunction("Max", new SqlColumn { Name = "Id" });

        select.Select.SelectItems.Add(new SqlSelectItemExpression
        {
            Expression = maxIdFunction,
            Alias = "Id"
        });

        select.GroupBy.AddColumn("ScheduledTaskId");

        return select;
    }

    private static SqlBinaryOperator GetInActiveJobCondition()
    {
        var finishedStatuses = new[]
        {
            JobStatus.Completed, JobStatus.TerminatedDueToError, JobStatus.AbortedByUser,
            JobStatus.Held
        };

        var statusInList = new SqlInList();
        foreach (var status in finishedStatuses)
        {
            // Status is matched as text, so each enum value is turned into its description before
            // it becomes a string constant in the IN list.
            var statusString = EnumProcessor.GetDescription(typeof(JobStatus), status);
            statusInList.InItems.Add(new SqlConstant(statusString, DataType.String));
        }

        var inActiveJobCondition = new SqlBinaryOperator(new SqlColumn("Status", "JobInfo"), statusInList, SqlBinaryOperatorType.In);

        // A null Status comes from the left join when a task has never run, and such tasks must
        // count as idle. Parentheses keep the OR together against the conditions it is added to
        // with AND.
        return new SqlBinaryOperator(new SqlBinaryOperator(new SqlColumn("Status", "JobInfo"), new SqlNull(),
                SqlBinaryOperatorType.Is), inActiveJobCondition,
            SqlBinaryOperatorType.Or) { EncloseInParentheses = true };
    }
}
