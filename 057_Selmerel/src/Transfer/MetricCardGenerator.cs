/*
 * Sets up the base card as a small metric card: the constructor sets size, position and colour,
 * and AddDetails then points the card at a synchronous GET endpoint that uses the base parameters.
 * Subclasses change the size and plot details through the two virtual hooks.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer
{
    internal class MetricCardGenerator : CardGeneratorBase
    {
        public MetricCardGenerator(IServerComponentHost host)
        {
            Host = host;

            // SetHeightWidth is virtual and is called from this constructor, so a subclass
            // override runs before that subclass's own constructor body.
            SetHeightWidth();

            Card.XCord = 1;
            Card.YCord = 2;

            Card.MetricCardBackColor = "#01449e";
        }

        private IServerComponentHost Host { get; }

        protected virtual void SetHeightWidth()
        {
            Card.Width = 2;
            Card.Height = 1;
        }

        public virtual void SetXYCoordinates(int xCord, int yCord)
        {
            Card.XCord = xCord;
            Card.YCord = yCord;
        }

        /// <summary>
        /// Call this before SetShape, since SetShape writes into the DeployedPlot built here.
        /// HtmlFilePath is the host name with path appended unchanged.
        /// </summary>
        public void AddDetails(string resource, string path)
        {
            Card.HtmlFilePath = Host.Name + path;

            Card.DeployedPlot = new Selmerel.DataContracts.Endpoint
            {
                Resource = resource,
                RestMethod = RestMethod.Get,
                Parameters = Parameters(),
                PlotDetails = new PlotEndpointDetails()
            };

            AddPlotDetails();

            Card.DeployedPlot.DeploymentId = 1;

            Card.DeployedPlot.RequestType = RequestProcessingType.Sync;
        }

        protected virtual void AddPlotDetails()
        {
            // nameof(Card) yields the literal text Card.
            Card.DeployedPlot.PlotDetails.PlotName = nameof(Card);
            SetShape("ViewStats");
        }

        public void SetShape(string shape)
        {
            Card.DeployedPlot.PlotDetails.Shape = shape;
        }
    }
}
