/*
 * Studio toolbar variant of the real-time jobs command: the cluster comes from the toolbar, and
 * the command is enabled whenever one is selected and the server is up.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class ServerCommandDeployRealTimeForStudioToolbar : ServerCommandDeployRealTimeJobsBase
	{
		public override bool Enabled =>
			SelectedCluster != null &&
			!IsServerDown();

		protected override ClusterInfo SelectedCluster => GetCurrentToolbarCluster();
	}
}
