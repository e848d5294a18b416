/*
 * Connects a new database engine to the data source browser. Perform asks the user for connection
 * details and checks the database name against what the provider requires. It then adds the source
 * and persists the updated connection list.
 */
using System;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandAddDataSource : DbBrowserCommandBase
{
    public DbBrowserCommandAddDataSource()
    {
        Name = "AddDatabaseEngine";
        Descriptor = Commands.DbBrowserCommandAddDatabaseEngine;
        var mainImage = IconManager.GetImage(Images.DataprepAddNewDataset);
        MenuImage = mainImage;
        ToolbarImage = mainImage;
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        // Passing false keeps the dialog from asking for a database name; a null result stops the
        // command with nothing added.
        var dbInfo = GetDbInfo(false);
        if (dbInfo == null) return;

        // Check if database is specified if needed.
        var provider = dbInfo.GetProvider();
        // Stops silently when the provider needs a database to connect but none was given.
        if (String.IsNullOrEmpty(dbInfo.Database) &&
            provider != null && provider.NeedsDatabaseForConnection)
            return;

        if (provider != null)
        {
            // Providers that can connect without a database get an empty name, so a typed value is
            // discarded.
            if (!provider.NeedsDatabaseForConnection)
                dbInfo.Database = "";
        }

        DataSourceBrowserControl?.AddDataSource(dbInfo, true);
        
        // Writes the connection list only after the add, so the stored list includes the new
        // source.
        SaveConnectionsToInitFile();
        UserOptions.NeedsSaving = true;
    }
}
