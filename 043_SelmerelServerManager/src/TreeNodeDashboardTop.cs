/*
 * Root tree node labelled "Dashboards" that shows the DashboardTop image.
 */
using Selmerel.BaseControls;

namespace Selmerel.ServerManager
{
	public class TreeNodeDashboardTop : TreeViewNode
	{
		public TreeNodeDashboardTop() : base("Dashboards")
		{
			ImageKey = "DashboardTop";
		}
	}
}
