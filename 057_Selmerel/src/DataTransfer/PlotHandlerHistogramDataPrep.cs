/*
 * Builds histogram data. AssignProperties collects the numeric value at DataIndex from each row.
 * EndOfInputCalculation derives the bin count and width from the collected range, validates them,
 * writes one row per bin and then resets the collection. The bin width is both read from and
 * stored in the Height property. Each written row is [lower, upper, count, midpoint], and Pareto
 * plots get an extra zero-width, zero-count row at each end. SetDimensions writes the column names
 * as a JavaScript array and leaves out the data column unless the aggregate is Frequency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer
{
    public class PlotHandlerHistogramDataPrep : PlotHandlerBase
    {
        public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {
            var plotProperties = (HistogramProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
            var dataIndex = plotProperties.DataIndex;
            // Empty rows and null values are skipped; any other value must parse as a number, or
            // double.Parse throws.
            if (obj.Length != 0 && obj[dataIndex] != null)
            {
                plotProperties.XAxisData.Add(double.Parse(obj[dataIndex].ToString()!));
            }
        }

        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            var plotProperties = (HistogramProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
            int recordCount = plotProperties.XAxisData.Count;
            int bins;
            double width;
            // Max and Min throw if no values were collected.
            var max = plotProperties.XAxisData.Max();
            var min = plotProperties.XAxisData.Min();

            if (plotProperties.IsWidthDefined)
            {
                // With a user-set width, the bins cover the range: min 0, max 10 and width 3 give
                // ceil(3.33) = 4 bins.
                width = plotProperties.Height;
                bins = (int)Math.Ceiling((max - min) / width);
            }
            else
            {
                bins = plotProperties.isAutoBins ? plotProperties.CalculateBins(recordCount) : plotProperties.NumberOfBins;
                // The computed width is also stored back into Height.
                width = plotProperties.Height = plotProperties.CalculateWidth(recordCount, max, min);
            }

            bins = ValidateBins(bins, width, plotProperties, min, max);

            if (bins < 0) return;

            double lowerBound = min;
            double upperBound = 0;

            var intervalInfo = new Interval(bins, width, lowerBound, upperBound);
            
            // Min becomes the first lower edge, and Max is set to the final upper bound rounded to
            // two decimals.
            plotProperties.Min = intervalInfo.lowerBound;
            WriteIntervals(htmlWriter, plotProperties, intervalInfo);
            plotProperties.Max = Math.Round(intervalInfo.upperBound,2);
            // Clears the collected values so that a later pass starts from an empty list.
            plotProperties.XAxisData = new List<double>();
        }

        private int ValidateBins(int bins, double height, HistogramProperties plotProperties, double min, double max)
        {
            if (plotProperties.isAutoBins)
            {
                // The cap is tested first, so the constant-value check below runs only when bins
                // is at most 100.
                if (bins > 100)
                {
                    bins = 100;
                }

                else if (bins < 2 || height == 0)
                {
                    throw new HistogramNullException(Messages.DataPrepVisualizationCannotGenerateHistogramDueToConstantValues.Text);
                }
            }
            else
            {
                // A user-chosen bin count must lie between 2 and 100, or an exception is thrown.
                if (bins > 100)
                    throw new Exception(Messages.NumberOfBinsCannotBeGreater.Text);

                if (bins < 2)
                    throw new Exception(Messages.NumberOfBinsCannotBeLess.Text);

            }
            if (bins > 50)
                plotProperties.IsLarge = true;
            if (bins > 20)
                plotProperties.AxisLabelRotation = 45;

            // Adds one bin when the bins stop short of max: width 2.4 and 4 bins from 0 reach only
            // 9.6 < 10, so 5 bins are used.
            if (height * bins + min < max)
                return bins + 1;
            return bins;
        }

        private void WriteIntervals(HTMLWriter htmlWriter, HistogramProperties plotProperties, Interval intervalInfo)
        {
            if (plotProperties.plotType == PlotType.Pareto)
            {
                htmlWriter.Write(FormattableString.Invariant($"[{intervalInfo.lowerBound}, {intervalInfo.lowerBound}, {0}, {intervalInfo.lowerBound}],"));
            }
            var sum = 0.0;
            for (int i = 0; i < intervalInfo.bins; i++)
            {
                intervalInfo.upperBound = intervalInfo.lowerBound + intervalInfo.height;
                int count;
                if (i == 0)
                {
                    // Only the first bin includes its lower edge, so min itself is counted and
                    // every other value falls in exactly one bin: from 0 with width 2, the value 2
                    // falls in [0,2] and 2.5 in (2,4].
                    count = plotProperties.XAxisData.Where(num => num >= intervalInfo.lowerBound && num <= intervalInfo.upperBound).Count();
                }
                else
                {
                    count = plotProperties.XAxisData.Where(num => num > intervalInfo.lowerBound && num <= intervalInfo.upperBound).Count();
                }
                // Cumulative plots write the running total; otherwise each bin writes its own
                // count.
                if (plotProperties.IsCumulative)
                {
                    sum += count;
                }
                else
                {
                    sum = count;
                }
                // Invariant formatting keeps dot decimals inside the array literal.
                htmlWriter.Write(FormattableString.Invariant($"[{intervalInfo.lowerBound}, {intervalInfo.upperBound}, {sum}, {(intervalInfo.upperBound + intervalInfo.lowerBound) / 2.0}],"));
                intervalInfo.lowerBound = intervalInfo.upperBound;
            }
            if (plotProperties.plotType == PlotType.Pareto)
            {
                htmlWriter.Write(FormattableString.Invariant($"[{intervalInfo.upperBound}, {intervalInfo.upperBound}, {0}, {intervalInfo.upperBound}],"));
            }
        }

        public override void SetDimensions(DataflowItemDataVisualization visualizationModel, HTMLWriter htmlWriter, string[] c2)
        {
            var plotProperties = (HistogramProperties)visualizationModel.PlotProperties;
            var dataIndex = plotProperties.DataIndex;
            // For any aggregate except Frequency, the data column's name is stored as
            // DataFieldName and left out of the dimensions.
            if (plotProperties.AggregateType != AggregateType.Frequency)
            {
                plotProperties.DataFieldName = c2[dataIndex];
            }
            htmlWriter.Write("const dimensions = [");
            int index = 0;
            foreach (var value1 in c2)
            {
                // Each name is JavaScript-encoded, and a null name is written as an empty string.
                var value = JavaScriptEncoder.Default.Encode(value1 ?? string.Empty);
                if (plotProperties.AggregateType == AggregateType.Frequency || index != dataIndex)
                {
                    htmlWriter.Write("\"" + value + "\",");
                }
                ++index;
            }
            htmlWriter.Write("];\n");
        }
    }
}
