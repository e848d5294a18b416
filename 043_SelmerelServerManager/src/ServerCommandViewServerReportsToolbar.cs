/*
 * Toolbar variant that takes its cluster from the toolbar and is enabled whenever one exists and
 * the server is not down.
 */
namespace  Selmerel.ServerManager
{
	public class ServerCommandViewServerReportsToolbar:ServerCommandViewServerReportsBase
	{
		public override bool Enabled
		{
			get { return (SelectedCluster != null && !IsServerDown()); }
		}
		protected override Selmerel.Core.ClusterInfo SelectedCluster
		{
			get { return GetCurrentToolbarCluster(); }
		}
	}
}
