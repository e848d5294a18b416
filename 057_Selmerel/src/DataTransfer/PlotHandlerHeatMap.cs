/*
 * Feeds correlation-style or decision-tree matrices into a heat map as [row, column, value]
 * triples. AssignProperties drops each row's first value and adds the rest, parsed as doubles, to
 * HeatMapProperties in order. EndOfInputCalculation then reads those values back in the same
 * order. A decision tree is written as a square of integers. Any other case is written as a grid
 * sized by the included layout fields, with values rounded to three decimals and the colour range
 * fixed at -1 to 1.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using System;
using System.Linq;

namespace Selmerel.DataTransfer
{
    public class PlotHandlerHeatMap : PlotHandlerBase
    {
        public override bool ProcessAllFields => true;
        public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {
            // The first element is skipped, so every value after it must parse as a double or
            // double.Parse throws.
            var values = obj.Skip(1).Take(obj.Length - 1);
            var plotProperties = (HeatMapProperties)((Selmerel.Visualization.ISupportsVisualization)visualizationModel).PlotProperties;
            for (int i = 0; i < values.Count(); i++)
            {
                plotProperties.AddValues(double.Parse(values.ElementAt(i).ToString()));
            }
        }

        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            var plotProperties = (HeatMapProperties)((Selmerel.Visualization.ISupportsVisualization)visualizationModel).PlotProperties;
            if (!plotProperties.IsDecisionTree)
            {
                // The fixed -1 to 1 range applies only outside the decision-tree case; the
                // decision-tree branch leaves min and max unchanged.
                plotProperties.min = -1;
                plotProperties.max = 1;
            }
            if (plotProperties.IsDecisionTree)
            {

                var count = plotProperties.Values.Count();
                // The value count must be a perfect square. With 9 values the root is 3 and the
                // grid is 3 by 3; a count like 10 gives a root with a decimal point, and int.Parse
                // throws.
                var max = Math.Pow(double.Parse(count.ToString()), 0.5);
                var maxx = int.Parse(max.ToString());
                var idx = 0;
                for (int i = 0; i < maxx; i++)
                {
                    for (int j = 0; j < maxx; j++)
                    {
                        // Cells are read row by row from a running index, and each one gets a
                        // trailing comma.
                        htmlWriter.Write($"[{i},{j},{Convert.ToInt32(plotProperties.Values[idx].ToString())}],");
                        idx++;
                    }

                }
                return;
            }

            //case: Y Axis includes target label. E.g. 'Species'.
            var X = (((DataflowItemDataAnalytics)(visualizationModel)).Layout.Fields.ToArray().Where(x => x.IsIncluded == true).Count()) - 1; ;                          //since y axis contains target label  

            var Y = X;
            var start = 0;

            for (int y = 0; y <= Y; y++)
            {
                                
                for (int x = 0; x <= X; x++)
                {
                    // Only the final cell, index (Y+1)*(X+1)-1 (24 in a 5 by 5 grid), is written
                    // without a comma, so the list ends cleanly.
                    if (start == ((Y + 1) * (X + 1)) - 1)
                    {

                        // ToString("N3") rounds to three decimals before the value is turned back
                        // into a double for output.
                        htmlWriter.Write($"[{y},{x},{Convert.ToDouble(plotProperties.Values.ElementAt(start).ToString("N3"))}]");                        
                    }
                    else
                    {
                        htmlWriter.Write($"[{y},{x},{Convert.ToDouble(plotProperties.Values.ElementAt(start).ToString("N3"))}],");                        
                    }

                    start++;
                }

            }
        }
    }
}
