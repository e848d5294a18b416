/*
 * A command editor preset to MS Access. Setting ProviderType loads that provider's snippets.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public class SqlCommandEditorAccess : SqlCommandEditorBase
    {
        public SqlCommandEditorAccess()
        {
            ProviderType = DataProviderType.MSAccess;
        }
    }
}
