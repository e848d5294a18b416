/*
 * Command that opens the real-time cluster events document for the selected or current cluster. It
 * sets no image, and errors from opening are not caught here.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace  Selmerel.ServerManager
{
	public class ServerExplorerCommandClusterRealtimeEvents : ServerExplorerCommandClusterCommandBase
	{
		public ServerExplorerCommandClusterRealtimeEvents()
		{
			Descriptor = Commands.ServerExplorerCommandClusterRealtimeEvents;
			IsAsync = true;
		}

		protected override async System.Threading.Tasks.Task PerformAsync()
		{
			await OpenClusterDocument(typeof(DocumentWindowClusterRealtimeEventInfoWPF));
		}
    }
}
