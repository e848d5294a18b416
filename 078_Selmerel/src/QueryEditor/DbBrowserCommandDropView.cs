/*
 * Drops the selected view with the provider's drop-view script and removes its node from the
 * browser on success.
 */
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandDropView : DbBrowserCommandViewBase
{
    public DbBrowserCommandDropView()
    {
        Name = "DropView";
        Descriptor = Commands.DbBrowserCommandDropView;
    }

    protected override void PerformViewCommand(TableInfo tableInfo)
    {
        string viewScript = DbInfo.GetProvider().GetDropViewScript(tableInfo);
        // An empty script ends the command quietly.
        if (string.IsNullOrEmpty(viewScript))
            return;

        try
        {
            DbInfo.GetProvider().ExecuteNonQuery(viewScript, DbInfo);
            // Uses the tree without a null check, unlike the other drop commands.
            DbBrowserControlTree.DeleteSelectedNode();
        }
        catch (DbProviderException ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}
