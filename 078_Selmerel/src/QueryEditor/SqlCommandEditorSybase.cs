/*
 * A command editor preset to Sybase. Setting ProviderType loads that provider's snippets.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public class SqlCommandEditorSybase : SqlCommandEditorBase
    {
        public SqlCommandEditorSybase()
        {
            ProviderType = DataProviderType.Sybase;
        }
    }
}
