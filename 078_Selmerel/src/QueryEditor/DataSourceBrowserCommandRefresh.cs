/*
 * Refreshes the data source selected in the browser as an asynchronous command, enabled only when
 * a browser control exists and it reports that refresh is allowed.
 */
using System.Windows;
using System.Threading.Tasks;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    internal class DataSourceBrowserCommandRefresh : DbBrowserCommandBase
    {
        public DataSourceBrowserCommandRefresh()
        {
            Name = "RefreshDatabaseEngine";
            Descriptor = Localizable.Commands.DbBrowserCommandRefreshSelectedDatabaseEngine;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Refresh16);
            // Paired with the PerformAsync override below, which awaits the browser's refresh
            // until it completes.
            IsAsync = true;
        }

        public override bool Enabled
        {
            get
            {
                if (DataSourceBrowserControl == null)
                    return false;
                return DataSourceBrowserControl.IsRefreshEnabled();
            }
        }

        protected override async Task PerformAsync()
        {
            await DataSourceBrowserControl.RefreshDataSource();
        }
    }
}
