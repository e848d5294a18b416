/*
 * Builds the default API monitoring dashboard entirely in the constructor: document settings
 * first, then seven cards, each made by a generator bound to one plot endpoint. The three metric
 * cards sit on row 0 at x 0, 2 and 4. The table and pie chart sit on row 1, and the bar and line
 * charts on row 3. Document is complete once construction returns.
 */
using Selmerel.Core;
using Selmerel.VisualizationDashboard;

namespace Selmerel.Transfer
{
	public class PublishingDashboardGeneration
	{
		private IServerComponentHost Host { get; }
		public VisualizationDashboardDocument Document { get; }
		
		public PublishingDashboardGeneration(IServerComponentHost host)
		{
			Host = host;
			Document = new VisualizationDashboardDocument();

			// AssignProperties runs first. The order of the Add calls only sets the order of
			// Cards, since each card carries its own coordinates.
			AssignProperties();
			AddTotalRequest();
			AddAvgResponseTime();
			AddReqPerSec();
			AddTable();
			AddPieChart();
			AddLineChart();
			AddBarChart();
		}

		private void AssignProperties()
		{
			Document.Name = "API Monitoring";
			Document.DashboardTitle = "API Monitoring";
			Document.IsDeployedDashboard = true;
			Document.IsPublishingDefaultDashboard = true;
			Document.ScaleFactor = 1;
			Document.GridHeight = 8;
			Document.GridWidth = 12;
		}

		private void AddReqPerSec()
		{
			var metricCardGenerator = new MetricCardGenerator(Host);

			// Coordinates are (x, y): this card sits at x 2 on row 0, between the total request
			// card at 0 and the average response card at 4.
			metricCardGenerator.SetXYCoordinates(2, 0);
			metricCardGenerator.AddDetails("ReqPerSecond", "/api/plots/ReqPerSecond");
			
			Document.Cards.Add(metricCardGenerator.Card);
		}
		
		private void AddAvgResponseTime()
		{
			var metricCardGenerator = new MetricCardGenerator(Host);

			metricCardGenerator.SetXYCoordinates(4, 0);
			metricCardGenerator.AddDetails("AvgResponse", "/api/plots/AvgResponse");
			
			Document.Cards.Add(metricCardGenerator.Card);
		}
		
		private void AddTotalRequest()
		{
			var metricCardGenerator = new MetricCardGenerator(Host);

			metricCardGenerator.SetXYCoordinates(0, 0);
			metricCardGenerator.AddDetails("TotalRequest", "/api/plots/TotalRequest");
			
			Document.Cards.Add(metricCardGenerator.Card);
		}

		private void AddTable()
		{
			var tableCardGenerator = new TableCardGenerator(Host);

			// The table card starts at x 0 on row 1, and TableCardGenerator makes it 3 wide and 2
			// high.
			tableCardGenerator.SetXYCoordinates(0, 1);
			tableCardGenerator.AddDetails("PublishingLogsGrid", "/api/plots/PublishingLogsGrid");
			
			Document.Cards.Add(tableCardGenerator.Card);
		}
		
		private void AddPieChart()
		{
			var plotCardGenerator = new PlotCardGenerator(Host);

			plotCardGenerator.SetXYCoordinates(3, 1);
			plotCardGenerator.AddDetails("PieChart", "/api/plots/PieChart");
			
			Document.Cards.Add(plotCardGenerator.Card);
		}
		
		private void AddLineChart()
		{
			var plotCardGenerator = new PlotCardGenerator(Host);

			plotCardGenerator.SetXYCoordinates(3, 3);
			plotCardGenerator.AddDetails("LineChart", "/api/plots/LineChart");
			// The line chart is the only plot card whose shape is set explicitly.
			plotCardGenerator.SetShape("Line");
			
			Document.Cards.Add(plotCardGenerator.Card);
		}
		
		private void AddBarChart()
		{
			var plotCardGenerator = new PlotCardGenerator(Host);

			plotCardGenerator.SetXYCoordinates(0, 3);
			plotCardGenerator.AddDetails("BarChart", "/api/plots/BarChart");
			
			Document.Cards.Add(plotCardGenerator.Card);
		}
	}
}
