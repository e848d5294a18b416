/*
 * Collects the numeric cells of each record except the first into HeatMapProperties, then after
 * input writes [row, column, value] triples. In decision-tree mode the values are treated as a
 * square grid of integers. Otherwise the grid has one row and column per included field past the
 * first, and each value is rounded to three decimals. For non-covariance, non-decision-tree models
 * the colour range is fixed to -1..1 with precision 2.
 */
using System;
using System.Globalization;
using System.Linq;
using Selmerel.Visualization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class PlotHandlerHeatMap : PlotHandlerBase
{
    public override bool ProcessAllFields => true;
    public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
        // This takes all cells but the first; null cells are skipped, and the others are parsed in
        // the current culture.
        var objs = obj.Skip(1).Take(obj.Length - 1);

        var PlotProperties = (HeatMapProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
        for (int i = 0; i < objs.Count(); i++)
        {
            if (objs.ElementAt(i) != null)
            {
                PlotProperties.AddValues(double.Parse(objs.ElementAt(i).ToString()));
            }

        }
    }

    /// <summary>
    /// Rounds through N3 text and back in the invariant culture, e.g. 0.12345 gives "0.123".
    /// </summary>
    protected static string FormatCellValue(double value) =>
        Convert.ToDouble(value.ToString("N3", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);

    /// <summary>
    /// True only for a correlation analysis whose type is Covariance.
    /// </summary>
    private bool IsCovariance(DataflowItemDataMultiGroupTransformation visualizationModel)
    {
        return visualizationModel is DataflowItemDataCorrelationAnalysis dataflow && dataflow.CorrelationType == CorrelationType.Covariance;
    }

    public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
    {
        var PlotProperties = (HeatMapProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
        if (!PlotProperties.IsDecisionTree && !IsCovariance(visualizationModel))
        {
            PlotProperties.min = -1;
            PlotProperties.max = 1;
            PlotProperties.Precision = 2;
        }
        int rows;
        int columns;
        int len;
        double power;

        if (PlotProperties.IsDecisionTree)
        {
            len = PlotProperties.Values.Count;
            // 9 values give 3.0, printed "3", so rows = 3. A count that is not a perfect square
            // prints a fraction, and int.Parse throws.
            power = Math.Pow(double.Parse(len.ToString()), 0.5);


            rows = int.Parse(power.ToString());
            columns = 0;

            for (int i = 0; i < rows; ++i)
            {
                for (int j = 0; j < rows; ++j)
                {
                    // Here columns serves as a running flat index, so values are read row by row.
                    htmlWriter.Write("[" + i + "," + j + "," + (Convert.ToInt32(PlotProperties.Values[columns].ToString())) + "],");
                    columns++;
                }
            }
        }

        else
        {
            // E.g. 4 included fields give 3, and the inclusive loops below then write 4 × 4 = 16
            // triples, which needs at least 16 values.
            int layoutSize = ((DataflowItemDataAnalytics)visualizationModel).Layout.Fields.ToArray().Where(x => x.IsIncluded).Count() - 1;
            columns = layoutSize;
            rows = columns;
            int outerIterations = columns;
            int index = 0;

            columns = 0;
            for (int i = columns; i <= outerIterations; ++i)
            {

                //inner loop to add in each columns
                for (int j = 0; j <= rows; ++j)
                {
                    // Only the last triple of this branch omits the trailing comma; the
                    // decision-tree branch puts a comma after every triple.
                    if (index == (rows + 1) * (rows + 1) - 1)
                    {
                        htmlWriter.Write("[" + i + "," + j + "," + FormatCellValue(PlotProperties.Values.ElementAt(index)) + "]");
                    }

                    else
                    {
                        htmlWriter.Write("[" + i + "," + j + "," + FormatCellValue(PlotProperties.Values.ElementAt(index)) + "],");
                    }
                    index++;

                }

            }
        }
    }
}
