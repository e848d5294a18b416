/*
 * Tree node for a deployed dashboard document, labelled with the document name without its
 * extension. The constructor marks the passed document as deployed. Its Dashboard node type makes
 * the popup builder offer the open-dashboard command.
 */
using System.IO;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.VisualizationDashboard;

namespace Selmerel.ServerManager
{
	public class TreeNodeDashboard : TreeNodeWithPopupMenu
	{
		public VisualizationDashboardDocument Document;
		
		public TreeNodeDashboard(VisualizationDashboardDocument doc) : base(Path.GetFileNameWithoutExtension(doc.Name))
		{
			Document = doc;
			doc.IsDeployedDashboard = true;
			ImageKey = "Dashboards";
		}
		
		protected override ApiDeploymentNodeType GetNodeType()
		{
			return ApiDeploymentNodeType.Dashboard;
		}
	}
}
