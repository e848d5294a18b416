/*
 * Turns the metric card into a larger plot card with its own plot name and shape, setting X to 2
 * and Y to 1.
 */
namespace Selmerel.Transfer
{
    using Selmerel.Core;

    internal class PlotCardGenerator : MetricCardGenerator
    {
        public PlotCardGenerator(IServerComponentHost host) : base(host)
        {
            SetHeightWidth();

            Card.YCord = 1;
            Card.XCord = 2;

            Card.MetricCardBackColor = "#01449e";
        }

        protected override void SetHeightWidth()
        {
            Card.Width = 3;
            Card.Height = 2;
        }

        /// <summary>
        /// Sets the shape directly instead of through SetShape.
        /// </summary>
        protected override void AddPlotDetails()
        {
            Card.DeployedPlot.PlotDetails.PlotName = "GraphItemData";
            Card.DeployedPlot.PlotDetails.Shape = "DPicon";
        }
    }
}
