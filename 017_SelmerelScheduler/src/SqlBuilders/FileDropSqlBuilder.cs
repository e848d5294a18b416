/*
 * Supplies the filter for "FileDrop" schedules: only active schedules of that type, built with a
 * null table alias.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Scheduler.SqlBuilders;

public class FileDropSqlBuilder : SchedulesSqlBuilder
{
    public FileDropSqlBuilder(DatabaseInfo dbInfo) : base(dbInfo)
    {
    }

    private static SqlBinaryOperator BuildCombinedCondition(SqlBinaryOperator processCondition)
    {
        var scheduleCondition = BuildIsActiveAndScheduleTypeCondition("FileDrop", null);
        return new SqlBinaryOperator(scheduleCondition, processCondition, SqlBinaryOperatorType.And);
    }

    public override SqlBinaryOperator GetWhereCondition()
    {
        return BuildIsActiveAndScheduleTypeCondition("FileDrop", null);
    }

    /// <summary>
    /// Returns the same condition as GetWhereCondition, but it is static, so it needs no builder
    /// instance.
    /// </summary>
    public static SqlBinaryOperator GetClaimedWhereCondition()
    {
        return BuildIsActiveAndScheduleTypeCondition("FileDrop", null);
    }
}
