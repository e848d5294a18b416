/*
 * Command that opens the cluster event log document for the selected or current cluster. It uses
 * the base rule of an active cluster for Enabled, and errors from opening go to
 * HandleServerException.
 */
using Selmerel.DataContracts;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;
using System.Windows.Media;

namespace  Selmerel.ServerManager
{
	public class ServerExplorerCommandClusterLog : ServerExplorerCommandClusterCommandBase
	{
		public ServerExplorerCommandClusterLog()
		{
			Descriptor = Commands.ServerExplorerCommandClusterLog;
			ImageSource mc = IconManager.GetImage(Images.ServerLog);
			MenuImage = mc;
			ToolbarImage = mc;
			IsAsync = true;
		}

		protected override async System.Threading.Tasks.Task PerformAsync()
		{
			try
			{
				await OpenClusterDocument(typeof(DocumentWindowClusterEventsWPF));
			}
			catch (Exception ex)
			{
				HandleServerException(ex);
			}
		}
	}
}
