using System;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Scheduler.SqlBuilders;

/// <summary>
/// Provides SQL query building capabilities specific to continuous job information in the scheduler system.
/// Extends the base ScheduledJobsSqlBuilder to handle continuous-specific job operations.
/// </summary>
public class ContinuousJobInfoSqlBuilder : ScheduledJobsSqlBuilder
{
    /// <summary>
    /// Represents the string constant "Continuous".
    /// </summary>
    public const string STR_Continuous = "Continuous";

    /// <summary>
    /// Defines the constant string representing the alias name used for the scheduled task table in SQL queries.
    /// </summary>
    private const string STR_ScheduledTask_Alias = "st";

    /// <summary>
    /// Represents the string constant used as an alias for the ScheduledTaskId field in SQL queries.
    /// </summary>
    protected const string STR_ScheduledTaskId_Alias = "ScheduledTaskId";

    /// <summary>
    /// Defines the constant string representing the alias for the maximum job ID in SQL queries.
    /// </summary>
    public const string STR_MaxJobId_Alias = "mji";

    /// <summary>
    /// Defines the constant string representing the JobInfo entity or table name.
    /// </summary>
    public const string STR_JobInfo = "JobInfo";

    /// <summary>
    /// Defines the SQL MAX function string constant used for aggregating values in queries.
    /// </summary>
    public const string STR_Max_Function = "Max";

    /// <summary>
    /// Represents the string alias "JobId" used in SQL queries to reference the column 
    /// that contains the job identifier.
    /// </summary>
    public const string STR_JobId_Alias = "JobId";

    /// <summary>
    /// Initializes a new instance of the <see cref="ContinuousJobInfoSqlBuilder"/> class.
    /// </summary>
    /// <param name="dbInfo">The database connection information and configuration.</param>
    public ContinuousJobInfoSqlBuilder(DatabaseInfo dbInfo) : base(dbInfo)
    {
    }

    /// <summary>
    /// Builds a SQL query for retrieving continuous job information based on the specified CP meta object and where condition.
    /// </summary>
    /// <param name="meta">The CP meta object containing table and query information.</param>
    /// <param name="whereCondition">The where condition for filtering the results.</param>
    /// <returns>A SQL query object for continuous job information.</returns>
    public SqlQuery BuildQuery(CPMetaObject meta, SqlBinaryOperator whereCondition)
    {
        // Reads each scheduled task together with its most recent job run, so the caller can
        // decide whether the task is idle before claiming it.
        var select = new SqlQuery
        {
            From = new SqlFrom
            {
                Table = new SqlTable
                {
                    Schema = meta.TableSchema,
                    Name = meta.TableName,
                    Alias = STR_ScheduledTask_Alias
                }
            }
        };

        select.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = STR_ScheduledTask_Alias, Name = "Id" },
            Alias = STR_ScheduledTaskId_Alias
        });

        select.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = STR_ScheduledTask_Alias, Name = "UpdateDtTm" },
            Alias = "UpdateDtTm"
        });
        
        select.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = STR_ScheduledTask_Alias, Name = "CreateDtTm" },
            Alias = "CreateDtTm"
        });
        
        select.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = STR_MaxJobId_Alias, Name = "Id" },
            Alias = STR_JobId_Alias
        });
        
        select.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = STR_JobInfo, Name = "Status" }
        });
        
        select.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = STR_JobInfo, Name = "TotalRecordsWritten" }
        });
        
        select.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = STR_JobInfo, Name = "EndTime" }
        });
        
        select.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = STR_JobInfo, Name = "QueuedTime" }
        });
        
        select.Select.SelectItems.Add(new SqlSelectItemColumn
        {
            Column = new SqlColumn { TableAlias = STR_ScheduledTask_Alias, Name = "NextRunTimer" }
        });
        
        // The derived table holds one row per scheduled task with the highest JobInfo Id, so the
        // join below reaches only the latest run rather than every historical run.
        var subQuery = new SqlDerivedTable
        {
            Alias = STR_MaxJobId_Alias,
            Sql = GetMaxIdQuery()
        };
        
        // A left join keeps tasks that have never run; for them JobId, Status and the other
        // JobInfo columns come back null.
        var join = new SqlJoinEx
        {
            JoinType = SqlJoinType.LeftOuter,
            JoinQuery = subQuery,
            JoinKeys =
            {
                new SqlJoinKey(new SqlColumn("Id", STR_ScheduledTask_Alias), 
                    new SqlColumn(STR_ScheduledTaskId_Alias, STR_MaxJobId_Alias))
            }
        };

        select.AddJoin(join);
        
        // Joins JobInfo on the latest job Id found by the derived table, so the Status read is
        // that of the newest run; for example, runs 7 and 12 of one task yield only run 12.
        var join2 = new SqlJoinSimple("Id", STR_MaxJobId_Alias, "Id", STR_JobInfo)
        {
            JoinType = SqlJoinType.LeftOuter
        };
        
        select.AddJoin(join2);
        
        // The caller's condition is the only filter, so without it every task row is read and
        // locked.
        select.Where.AddExpression(whereCondition, SqlBinaryOperatorType.And);
        
        // READPAST skips rows other transactions hold, and UPDLOCK with ROWLOCK keeps the selected
        // rows locked until the claim update, so two schedulers reading at once never receive the
        // same task.
        select.From.AddHints("READPAST", "ROWLOCK", "UPDLOCK");

        return select;
    }

    /// <summary>
    /// Gets the condition that matches the scheduled task with the specified ID.
    /// </summary>
    /// <param name="id">The ID of the scheduled task.</param>
    /// <returns>An SqlBinaryOperator comparing the scheduled task's "Id" column with the given ID.</returns>
    public SqlBinaryOperator GetWhereCondition(long id)
    {
        // Qualifies Id with the "st" alias, because JobInfo and the derived table also expose an
        // Id column and an unqualified name would be ambiguous.
        return GetWhereCondition(id, STR_ScheduledTask_Alias);
    }

    /// <summary>
    /// Not supported by this builder; use <see cref="GetWhereCondition(long)"/> instead.
    /// </summary>
    /// <exception cref="NotSupportedException">Always thrown.</exception>
    public override SqlBinaryOperator GetWhereCondition()
    {
        // This builder needs a task Id to build its filter; a parameterless condition has no
        // meaning here.
        throw new NotSupportedException();
    }

    /// <summary>
    /// Retrieves a SQL query that selects job IDs from the "JobInfo" table, grouped by the scheduled task ID.
    /// </summary>
    /// <returns>
    /// A SQL query object that selects job IDs from the "JobInfo" table, grouped by the scheduled task ID.
    /// </returns>
    private SqlBase GetMaxIdQuery()
    {
        var select = new SqlQuery();
        select.From = new SqlFrom { Table = new SqlTable(STR_JobInfo) };
        // ScheduledTaskId is selected and grouped on so the outer join can match it; its alias
        // constant equals the column name.
        select.Select.SelectItems.Add(new SqlSelectItemColumn(new SqlColumn(STR_ScheduledTaskId_Alias)));
        var maxIdFunction = new SqlFunction(STR_Max_Function, new SqlColumn { Name = "Id" });
        select.Select.SelectItems.Add(new SqlSelectItemExpression
        {
            Expression = maxIdFunction,
            Alias = "Id"
        });
        select.GroupBy.AddColumn(STR_ScheduledTaskId_Alias);
        
        return select;
    }
}
