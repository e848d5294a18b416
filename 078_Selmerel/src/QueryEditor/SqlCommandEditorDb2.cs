/*
 * A command editor preset to DB2. Setting ProviderType loads that provider's snippets.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public class SqlCommandEditorDb2 : SqlCommandEditorBase
    {
        public SqlCommandEditorDb2()
        {
            ProviderType = DataProviderType.DB2;
        }
    }
}
