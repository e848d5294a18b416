/*
 * Always-enabled command that asks the data source browser to reload project sources, using the
 * refresh image for menu and toolbar.
 */
using Selmerel.Dataprep;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI;
using System.Windows;
using Selmerel.DataContracts;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandRefreshProjectSources : DbBrowserCommandBase
{
    private object _Locker;

    public DbBrowserCommandRefreshProjectSources()
    {
        _Locker = new object();

        Descriptor = Commands.DbBrowserCommandRefreshProjectSources;
        var mainImage = IconManager.GetImage(Images.Refresh16);
        ToolbarImage = MenuImage = mainImage;
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        // The whole reload is delegated to the browser control.
        DataSourceBrowserControl.RefreshProjectSources();
    }
}
