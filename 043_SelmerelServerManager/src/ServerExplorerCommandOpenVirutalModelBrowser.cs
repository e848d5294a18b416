/*
 * Adds a server-data source for the currently connected server to the IDE's database browser and
 * then brings that browser window forward. The context-menu entry is enabled only when a cluster
 * is selected and the current server reports a live connection. The data source is built from the
 * server's name and the port read from its general connect properties.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandOpenVirutalModelBrowser : ServerExplorerCommandClusterCommandBase
    {
        public ServerExplorerCommandOpenVirutalModelBrowser()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandOpenVirtualModelBrowser;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Options16);
        }

        public override bool PopupEnabled =>
            base.PopupEnabled && SelectedCluster != null && JaldaLinContext.Servers.Current?.IsConnected == true;

        protected override void Perform()
        {
            try
            {
                var serverProxy = JaldaLinContext.Servers.Current;
                if (serverProxy == null) return;

                var properties = serverProxy.LoadServerConnectPropertiesGeneral();

                var db = new DatabaseInfo
                {
                    DataProvider = DataProviderType.ServerData,
                    Server = serverProxy.Name,
                    Port = properties.Port
                };

                if (!JaldaLinContext.DbProviders.IsProviderLicensed(DataProviderType.ServerData.ToString()))
                {
                    InfoBox.ShowMessage(Localizable.Messages.AdmProviderIsNotLicenced.Text);
                }

                // The browser is looked up by its dockable-window key; if the control is not
                // ISupportsDataBrowsing the cast yields null and no source is added, but the
                // window is still activated.
                var browser = IdeManager.Instance.GetDockableWindowInnerControl("DbBrowser") as Selmerel.IDE.ISupportsDataBrowsing;

                browser?.AddDataSource(db, true);

                IdeManager.Instance.ActivateDockableWindow("DbBrowser", false);
            }
            catch (Exception exc)
            {
                // Any failure, including loading the connect properties, is shown to the user
                // rather than propagated.
                InfoBox.ShowError(exc);
            }
        }
    }
}
