/*
 * Builds the MySQL and MariaDB trace query by filling a stored call template with parentId, a
 * direction of 1 for Begin or -1 otherwise, StartAt, MinTraceId and MaxItems.
 */
using static Selmerel.Localization.Localizable;
namespace Selmerel.Transfer.Server
{
    public class TraceReaderMySql : TraceReaderDb
    {
        public TraceReaderMySql(Core.DatabaseInfo dbInfo) : base(dbInfo)
        {
            DbInfo = dbInfo;
        }


        protected override string BuildQuery(long parentId, Core.TraceItemFilter filter)
        {
            return string.Format(
                Strings.callGetTraceP0P1P2P3P4, parentId,
                filter.Orientation == Core.FilterOrientation.Begin ? 1 : -1, filter.StartAt,
                filter.MinTraceId, filter.MaxItems);
        }
    }
}
