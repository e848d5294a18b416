/*
 * Drops the selected index using the provider's drop-index script and refreshes the selected table
 * node afterward.
 */
using Selmerel.WindowsControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Index = Selmerel.Core.Index;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandDropIndex : DbBrowserCommandIndexBase
{
    public DbBrowserCommandDropIndex()
    {
        Name = "DropIndex";
        Descriptor = Commands.DbBrowserCommandDropIndex;
    }

    protected override void PerformIndexCommand(Index index)
    {
        var script = DbInfo.GetProvider().GetDropIndexScript(index);
        // An empty script ends the command with no message.
        if (string.IsNullOrEmpty(script))
            return;

        try
        {
            DbInfo.GetProvider().ExecuteNonQuery(script, DbInfo);
            // Runs only when ExecuteNonQuery did not throw.
            DbBrowserControlTree?.RefreshSelectedTable();
        }
        catch (DbProviderException ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}
