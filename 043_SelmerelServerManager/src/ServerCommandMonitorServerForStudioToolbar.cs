/*
 * Toolbar variant of the server monitor that reads the cluster from the studio toolbar and is
 * enabled when one is selected and the server is up.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class ServerCommandMonitorServerForStudioToolbar : ServerCommandMonitorServerBase
	{
		public override bool Enabled =>
			SelectedCluster != null &&
			!IsServerDown();

		protected override ClusterInfo SelectedCluster => GetCurrentToolbarCluster();
	}
}
