/*
 * SQLite has no parent-based trace query, so only the base class's shallow and trace-session reads
 * apply.
 */
namespace Selmerel.Transfer.Server
{
    public class TraceReaderSqlite : TraceReaderDb
    {
        public TraceReaderSqlite(Core.DatabaseInfo dbInfo) : base(dbInfo) { }

        protected override string BuildQuery(long parentId, Core.TraceItemFilter filter)
        {
            throw new NotSupportedException();
        }
    }
}
