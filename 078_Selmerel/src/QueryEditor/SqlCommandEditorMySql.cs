/*
 * A command editor preset to MySQL. Setting ProviderType loads that provider's snippets.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public class SqlCommandEditorMySql : SqlCommandEditorBase
    {
        public SqlCommandEditorMySql()
        {
            this.ProviderType = DataProviderType.MySql;
        }
    }
}
