/*
 * Refreshes the selected browser node. The command is enabled only when that node is a BaseNode.
 */
using Selmerel.DataContracts;
using Selmerel.Dataprep;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Table = Selmerel.Core.Table;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandRefresh : DbBrowserCommandBase
{
    public DbBrowserCommandRefresh()
    {
        Name = "RefreshBrowser";
        Descriptor = Commands.DbBrowserCommandRefresh;
        var mainImage = IconManager.GetImage(Images.Refresh16);
        ToolbarImage = MenuImage = mainImage;
    }

    public override bool Enabled
    {
        // The type test guards the cast in Perform; a null tree or other node type disables the
        // command.
        get { return base.Enabled && DbBrowserControlTree?.SelectedNode is BaseNode; }
    }

    /// <summary>
    /// Relies on Enabled having confirmed a BaseNode selection.
    /// </summary>
    protected override void Perform()
    {
        (DbBrowserControlTree.SelectedNode as BaseNode).Refresh();
    }
}
