/*
 * Delete variant of the DML snippet command: the base loads the table schema and provider, and
 * this class asks the selected query editor for a delete snippet.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandAddDeleteSnippet : DbBrowserCommandAddDmlSnippet
{
    public DbBrowserCommandAddDeleteSnippet()
    {
        Name = "AddDeleteSnippet";
        Descriptor = Localization.Localizable.Commands.DbBrowserCommandAddDeleteSnippet;
    }

    protected override void ActivateSnippet(Table table, IDbProvider provider)
    {
        GetEditor().ActivateDeleteSnippet(table, provider);
    }
}
