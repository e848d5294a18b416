/*
 * Builds a logistic-regression heat map from the third value of each input row. The values are
 * grouped into nested arrays of [row, column, value] cells. AssignProperties adds one parsed
 * double per row. EndOfInputCalculation reads those values in order over ten passes of a square
 * grid. It wraps the output in an outer bracket and starts a new inner array every four cells.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using System;
using System.Linq;

namespace Selmerel.DataTransfer
{
    public class PlotHandlerHeatMapLogisticRegression : PlotHandlerHeatMap
    {
        public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {
            var plotProperties = (HeatMapProperties)((Selmerel.Visualization.ISupportsVisualization)visualizationModel).PlotProperties;
            // Only element 2 of each row is kept, and it must parse as a double.
            plotProperties.AddValues(double.Parse(obj.ElementAt(2).ToString()));
        }

        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            var plotProperties = (HeatMapProperties)((Selmerel.Visualization.ISupportsVisualization)visualizationModel).PlotProperties;

            var type = ((DataflowItemDataAnalytics)visualizationModel).GetType().Name;

            // A generalized linear model gets a 2 by 2 grid (X = 1). Other models get one side per
            // layout field, minus one.
            var X = type == "DataflowItemDataGeneralizedLinearModel" ? 1 : ((DataflowItemDataAnalytics)(visualizationModel)).Layout.Fields.Count - 1;

            var Y = X;

            htmlWriter.Write("[");

            int start = 0;
            // Ten passes of (Y+1)^2 cells each. With X = 1 that is 4 cells per pass, so 40 values
            // must have been collected.
            for (int i = 0; i < 10; i++)
            {
                // Before cell 4, 8, 12 and so on, the previous inner array is closed and a new one
                // opened. Together with the outer brackets this gives [[c0],[c1],[c2],[c3]],
                // [[c4],...] and so on.
                if ((start % 4 == 0) && start != 0)
                {
                    htmlWriter.Write("], [ \n");
                }

                for (int j = 0; j <= Y; j++)
                {
                    for (int k = 0; k <= Y; k++)
                    {
                        {
                            // The last cell of every group of four has no comma, because the group
                            // is closed right after it.
                            if ((start + 1) % 4 == 0)
                            {
                                htmlWriter.Write($"[{j},{k},{Convert.ToDouble(plotProperties.Values.ElementAt(start).ToString("N3"))}]");
                            }
                            else
                            {
                                htmlWriter.Write($"[{j},{k},{Convert.ToDouble(plotProperties.Values.ElementAt(start).ToString("N3"))}],");
                            }
                            start++;
                        }
                    }
                }
            }
            htmlWriter.Write("]");
        }
    }
}
