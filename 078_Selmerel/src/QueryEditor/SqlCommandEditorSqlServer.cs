/*
 * A command editor preset to SQL Server. The factory also returns it for the combined provider
 * value.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public class SqlCommandEditorSqlServer : SqlCommandEditorBase
    {
        public SqlCommandEditorSqlServer()
        {
            this.ProviderType = DataProviderType.SqlServer;
        }
    }
}
