/*
 * Asynchronously refreshes the data source selected in the browser. The command is marked async,
 * and its async entry awaits the browser control's RefreshDataSource.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System.Threading.Tasks;
using System;
using Selmerel.DataContracts;
using Selmerel.Dataprep;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandRefreshSelectedDatabaseEngine : DbBrowserCommandBase
{
    public DbBrowserCommandRefreshSelectedDatabaseEngine()
    {
        Name = "RefreshDatabaseEngine";
        Descriptor = Commands.DbBrowserCommandRefreshSelectedDatabaseEngine;
        var mainImage = IconManager.GetImage(Images.Refresh16);
        ToolbarImage = MenuImage = mainImage;
        // Marks the command as async so that the PerformAsync override is the path for it.
        IsAsync = true;
    }
    

    public override bool Enabled => true;

    protected override async Task PerformAsync()
    {
        // Awaited, so the command finishes only after the refresh task does.
        await DataSourceBrowserControl.RefreshDataSource();
    }
}
