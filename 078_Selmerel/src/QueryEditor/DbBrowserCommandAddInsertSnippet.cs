/*
 * Insert variant of the DML snippet command: after the base loads the table schema, the selected
 * query editor is asked to activate an insert snippet.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandAddInsertSnippet : DbBrowserCommandAddDmlSnippet
{
    public DbBrowserCommandAddInsertSnippet()
    {
        Name = "AddInsertSnippet";
        Descriptor = Localization.Localizable.Commands.DbBrowserCommandAddInsertSnippet;
    }

    protected override void ActivateSnippet(Table table, IDbProvider provider)
    {
        GetEditor().ActivateInsertSnippet(table, provider);
    }
}
