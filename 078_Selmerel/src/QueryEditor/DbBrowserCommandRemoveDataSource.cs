/*
 * Disconnects the selected data source from the browser and then persists the remaining connection
 * list.
 */
using Selmerel.DataContracts;
using Selmerel.Dataprep;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandRemoveDataSource : DbBrowserCommandBase
{
    public DbBrowserCommandRemoveDataSource()
    {
        Name = "DisconnectDatabaseEngine";
        Descriptor = Commands.DbBrowserCommandDisconnectSelectedDatabaseEngine;
        var mainImage = IconManager.GetImage(Images.DP_DeleteDataset);
        ToolbarImage = MenuImage = mainImage;
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        // A missing browser control skips the disconnect, but the save below still runs.
        DataSourceBrowserControl?.DisconnectDataSource();
        // Saves after the disconnect, so the removed source is left out of the stored list.
        SaveConnectionsToInitFile();
        UserOptions.NeedsSaving = true;
    }
}
