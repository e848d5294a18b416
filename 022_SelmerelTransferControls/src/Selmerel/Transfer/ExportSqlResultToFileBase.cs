using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Base for jobs that write the rows of a SQL query to a file: the source layout is built from
    /// the statement, subclasses supply the file layout.
    /// </summary>
    public abstract class ExportSqlResultToFileBase : TableCopyBase
    {
        protected ExportSqlResultToFileBase(DatabaseInfo dbInfo, string sqlStatement, string filePath)
        {
            DbInfo = dbInfo;
            SqlStatement = sqlStatement;
            FilePath = filePath;
        }

        public DatabaseInfo DbInfo { get; set; }

        public string SqlStatement { get; set; }

        public string FilePath { get; set; }

        public override BaseLayout GetSource()
        {
            return (BaseLayout)new SqlQueryLayoutBuider(DbInfo, SqlStatement).Build();
        }

        /// <summary>
        /// GetSource runs first (see TableCopyBase), so the file layout is derived from _SourceLayout.
        /// </summary>
        public override BaseLayout GetDestination()
        {
            return BuildDestinationFileLayout(_SourceLayout);
        }

        protected abstract FileLayout BuildDestinationFileLayout(BaseLayout sourceLayout);
    }
}
