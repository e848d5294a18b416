/*
 * Builds the WHERE condition for jobs: the base condition AND either no claiming process or a
 * claiming process in the alive list. For ["p1","p2"] this gives base AND (ClaimedProcessId IS
 * NULL OR ClaimedProcessId IN ('p1','p2')).
 */
using Selmerel.Core;

namespace Selmerel.Scheduler.SqlBuilders
{
    public abstract class AliveProcessesJobSqlBuilder : ScheduledJobsSqlBuilder
    {
        protected AliveProcessesJobSqlBuilder(DatabaseInfo dbInfo) : base(dbInfo)
        {
        }

        public virtual SqlBinaryOperator GetWhereCondition(IReadOnlyList<string> aliveProcesses)
        {
            var sqlInList = new SqlInList(aliveProcesses, DataType.String);
            var processIsNull = SqlBinaryOperator.Create("ClaimedProcessId", new SqlNull(), SqlBinaryOperatorType.Is);
            var processIsOwnedByAliveProcess = new SqlBinaryOperator(
                processIsNull,
                SqlBinaryOperator.Create("ClaimedProcessId", sqlInList, SqlBinaryOperatorType.In),
                SqlBinaryOperatorType.Or);

            // An empty alive list falls back to ClaimedProcessId IS NULL alone, which avoids an
            // empty IN list.
            var processIsOwnedByAliveProcessOrNull =
                aliveProcesses.Count == 0 ? processIsNull : processIsOwnedByAliveProcess;

            var conditions = new SqlBinaryOperator(GetWhereCondition(), processIsOwnedByAliveProcessOrNull, SqlBinaryOperatorType.And);

            return conditions;
        }
    }

}
