/*
 * A command editor preset to Oracle. Setting ProviderType loads that provider's snippets.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public class SqlCommandEditorOracle : SqlCommandEditorBase
    {
        public SqlCommandEditorOracle()
        {
            this.ProviderType = DataProviderType.Oracle;
        }
    }
}
