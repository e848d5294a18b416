/*
 * Turns the metric card generator into a table card that is 3 wide and 2 high, with its plot named
 * and shaped as Table.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	internal class TableCardGenerator : MetricCardGenerator
	{
		public TableCardGenerator(IServerComponentHost host) : base(host)
		{
		}

		protected override void SetHeightWidth()
		{
			Card.Width = 3;
			Card.Height = 2;
		}
		
		protected override void AddPlotDetails()
		{
			Card.DeployedPlot.PlotDetails.PlotName = "Table";
			Card.DeployedPlot.PlotDetails.Shape = "Table";
		}
	}
}
