/*
 * Command that opens the server profiles document for the selected or current cluster. It uses the
 * same image on the menu and the toolbar, and errors from opening go to HandleServerException.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;
using System.Windows.Media;

namespace  Selmerel.ServerManager
{
	public class ServerExplorerCommandClusterServerProfiles : ServerExplorerCommandClusterCommandBase
	{
		public ServerExplorerCommandClusterServerProfiles()
		{
			ImageSource mc = IconManager.GetImage(Images.ServerProfile);
			MenuImage = mc;
			ToolbarImage = mc;

			Descriptor = Commands.ServerExplorerCommandClusterServerProfiles;
			IsAsync = true;
		}

		protected override async System.Threading.Tasks.Task PerformAsync()
		{
			try
			{
				await OpenClusterDocument(typeof(DocumentWindowServerProfilesWpf));
			}
			catch (Exception ex)
			{
				HandleServerException(ex);
			}

		}
	}
}
