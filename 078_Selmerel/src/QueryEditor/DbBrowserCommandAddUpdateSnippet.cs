/*
 * Update variant of the DML snippet command: once the base has the table schema, the selected
 * query editor activates an update snippet for it.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandAddUpdateSnippet : DbBrowserCommandAddDmlSnippet
{
    public DbBrowserCommandAddUpdateSnippet()
    {
        Name = "AddUpdateSnippet";
        Descriptor = Localization.Localizable.Commands.DbBrowserCommandAddUpdateSnippet;
    }

    protected override void ActivateSnippet(Table table, IDbProvider provider)
    {
        GetEditor().ActivateUpdateSnippet(table, provider);
    }
}
