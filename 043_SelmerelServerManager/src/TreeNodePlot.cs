/*
 * Tree node for a plot endpoint, labelled with the endpoint resource, whose Plot node type selects
 * the open-plot-flow menu.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
	public class TreeNodePlot : TreeNodeWithPopupMenu
	{
		public readonly Endpoint Endpoint;

		public TreeNodePlot(Endpoint endpoint) : base(endpoint.Resource)
		{
			Endpoint = endpoint;
			// When PlotDetails or its Shape is null, the map destination image is used.
			ImageKey = endpoint.PlotDetails?.Shape ?? Localizable.Images.MapDestNode;
		}
		
		protected override ApiDeploymentNodeType GetNodeType()
		{
			return ApiDeploymentNodeType.Plot;
		}
	}
}
