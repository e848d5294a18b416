/*
 * Command that opens the API log document for the selected or current cluster.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;
using System.Windows.Media;

namespace  Selmerel.ServerManager
{
	public class ServerExplorerCommandApiLog : ServerExplorerCommandClusterCommandBase
	{
		public ServerExplorerCommandApiLog()
		{
			Descriptor = Commands.ApiLogs;
			ImageSource mc = IconManager.GetImage(Images.ServerLog);
			MenuImage = mc;
			ToolbarImage = mc;
			IsAsync = true;
		}

		public override bool Enabled
		{
			get 
			{ 
				// Needs an active cluster and a permission entry under this class's own name whose
				// IsAuthorized is true; a missing entry or permission table disables the command.
				return IsActiveClusterPresent()
						&& IsUserAuthorized(nameof(ServerExplorerCommandApiLog)); 
			}
		}

		protected override async System.Threading.Tasks.Task PerformAsync()
		{
			try
			{
				await OpenClusterDocument(typeof(DocumentWindowApiLogWPF));
			}
			catch (Exception ex)
			{
				HandleServerException(ex);
			}
		}
	}
}
