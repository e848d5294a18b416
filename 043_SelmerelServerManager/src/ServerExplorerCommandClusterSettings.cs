/*
 * Command that opens the cluster settings document for the selected or current cluster, enabled by
 * the base rule of an active cluster. It uses the same image on the menu and the toolbar, and
 * errors from opening go to HandleServerException.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;
using System.Windows.Media;

namespace  Selmerel.ServerManager
{
	public class ServerExplorerCommandClusterSettings : ServerExplorerCommandClusterCommandBase
	{
		public ServerExplorerCommandClusterSettings()
		{
			ImageSource mc = IconManager.GetImage(Images.ClusterSetting);
			MenuImage = mc;
			ToolbarImage = mc;
			
			Descriptor = Commands.ServerExplorerCommandClusterSettings;
			IsAsync = true;
		}

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            try
            {
                await OpenClusterDocument(typeof(DocumentWindowClusterSettingsWpf));
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
