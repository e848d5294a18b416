/*
 * Lets the user pick an ADM data source connection and adds it to the data source browser. The
 * command targets the studio toolbar's current cluster and is enabled only when a cluster is
 * selected and the server is up. Perform loads the current server's connect properties, asks for
 * connection details restricted to the ADM provider, then adds the result to the
 * "DataSourceBrowser" window and brings that window forward. Any exception is shown in an error
 * box.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandOpenADMBrowser : ServerExplorerCommandClusterCommandBase
    {
        public ServerExplorerCommandOpenADMBrowser()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandOpenADMBrowser;
            var menuImage = IconManager.GetImage(Localizable.Images.Options16);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
        }

        public override bool Enabled => SelectedCluster != null && !IsServerDown();

        protected override ClusterInfo SelectedCluster => GetCurrentToolbarCluster();

        /// <summary>
        /// The context menu uses the same rule as the toolbar.
        /// </summary>
        public override bool PopupEnabled => Enabled;

        protected override void Perform()
        {
            try
            {
                var serverProxy = JaldaLinContext.Client.Servers.Current;

                // Without a current server there is nothing to connect to, so the command ends
                // quietly.
                if (serverProxy == null)
                    return;

                serverProxy.LoadServerConnectProperties();
                var dbInfo = GetDbInfo(includeDatabaseName: false);

                // A null result from the dialog is treated as a cancel.
                if (dbInfo == null)
                    return;

                var admProviderLicensed = JaldaLinContext.Client.DbProviders.IsProviderLicensed(DataProviderType.Adm.ToString());

                // The missing license is only reported. The data source is still added afterwards.
                if (!admProviderLicensed)
                {
                    InfoBoxWPF.ShowMessage(Localizable.Messages.AdmProviderIsNotLicenced.Text);
                }

                var sourceWindow = IdeManager.Instance.GetDockableWindowInnerControl("DataSourceBrowser") as ISupportsDataBrowsing;
                // If the docked control is missing or does not support data browsing, nothing is
                // added, but the window is still activated.
                sourceWindow?.AddDataSource(dbInfo, true);
                IdeManager.Instance.ActivateDockableWindow("DataSourceBrowser", false);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Seeds the dialog with an ADM provider and restricts the choice to that provider alone.
        /// The database-name prompt is controlled by the flag, and only the first tuple item, the
        /// chosen DatabaseInfo, is returned.
        /// </summary>
        private DatabaseInfo GetDbInfo(bool includeDatabaseName)
        {
            var connInfoUi = new ConnectionInfoUIWPF
                             {
                                 AskForDatabaseName = includeDatabaseName,
                             };

            var dbInfo = new DatabaseInfo
                         {
                             DataProvider = DataProviderType.Adm,
                         };

            var changedCloseArgs = connInfoUi.GetDbInfo(dbInfo, restrictProvider: true, new List<DataProviderType> { DataProviderType.Adm });
            return changedCloseArgs.Item1;
        }
    }
}
