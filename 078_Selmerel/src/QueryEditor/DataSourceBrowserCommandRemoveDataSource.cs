/*
 * Disconnects the selected data source from the browser and persists the changed connection list.
 */
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    internal class DataSourceBrowserCommandRemoveDataSource : DbBrowserCommandBase
    {
        public DataSourceBrowserCommandRemoveDataSource()
        {
            Name = "DisconnectDatabaseEngine";
            Descriptor = Localizable.Commands.DbBrowserCommandDisconnectSelectedDatabaseEngine;
            MenuImage = ToolbarImage = IconManager.GetImage("DP_DSBDeleteDataset");
        }

        public override bool Enabled
        {
            get
            {
                // Disabled when there is no browser control, when the browser disallows
                // disconnecting, or when the selected connection is the default cloud connection,
                // which this command can never remove.
                if (DataSourceBrowserControl is null || !DataSourceBrowserControl.IsDisconnectEnabled())
                    return false;

                if (DataSourceBrowserControl.IsDefaultCloudConnection())
                    return false;

                return true;
            }
        }

        protected override void Perform()
        {
            // After disconnecting, the connections are written to the init file and user options
            // are flagged for saving, so the removal is persisted.
            DataSourceBrowserControl?.DisconnectDataSource();
            SaveConnectionsToInitFile();
            UserOptions.NeedsSaving = true;
        }
    }
}
