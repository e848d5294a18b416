/*
 * Provides the base filter for temporal schedules: ScheduleType is Temporal, the schedule is
 * active, the server-affinity rule holds, and NextRunTimer is earlier than the database's current
 * UTC time.
 */
using Selmerel.Core;
using Selmerel.Oql;
using ScheduleType = Selmerel.Transfer.Server.ScheduleType;

namespace Selmerel.Scheduler.SqlBuilders;

public class TemporalSchedulesSqlBuilder : SchedulesSqlBuilder
{

    public TemporalSchedulesSqlBuilder(DatabaseInfo dbInfo ) : base(dbInfo)
    {
    }

    public override SqlBinaryOperator GetWhereCondition()
    {
        var temporalExpression =
            BuildIsActiveAndScheduleTypeCondition(ScheduleType.Temporal.ToString());
        return GetNextRuntimeLessThanExpression(temporalExpression);
    }
}
