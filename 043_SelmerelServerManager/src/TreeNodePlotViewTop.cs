/*
 * Top-level plot group node with a fixed image; AddPlots appends one plot node per endpoint, in
 * the order given.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using System.Collections.Generic;

namespace Selmerel.ServerManager
{
	public class TreeNodePlotViewTop : TreeViewNode
	{
		public TreeNodePlotViewTop(string name) : base(name)
		{
			ImageKey =  Localizable.Images.VisualizeCommandTogglePlotLabels;
		}
		
		public void AddPlots(IEnumerable<Endpoint> plots)
		{
			plots.ForEach(endpoint =>
			{
				Items.Add(new TreeNodePlot(endpoint));
			});
		}
    }
}
