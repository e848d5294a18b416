/*
 * Uses the cluster selected on the toolbar, and is enabled only when one exists and the server
 * responds.
 */
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager
{
	public class ServerCommandScheduleTasksForStudioToolbar : ServerCommandScheduleTasksBase
	{
		public override bool Enabled => SelectedCluster != null && !IsServerDown();

		protected override ClusterInfo? SelectedCluster => GetCurrentToolbarCluster();
	}
}
