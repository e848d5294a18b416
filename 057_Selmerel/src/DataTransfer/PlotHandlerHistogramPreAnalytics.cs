/*
 * Extends the histogram to every column of the input and writes one binned array per column. On
 * the first row, AssignProperties creates one list per value in XAxisDataFrame. Each row then
 * appends its parsed values by position. EndOfInputCalculation records the layout field names,
 * then runs the histogram binning for each column in turn by pointing XAxisData at that column's
 * list. It writes a dataN variable opener for every column except the first and closes each column
 * with "];". Its own copies of ValidateBins and WriteIntervals exist because the base class
 * declares them private.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Visualization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.DataTransfer
{
    public class PlotHandlerHistogramPreAnalytics : PlotHandlerHistogram
    {
        /// <summary>
        /// The number of rows added so far; zero means the per-column lists have not been created
        /// yet.
        /// </summary>
        int Index;
        public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {
            var plotProperties = (HistogramProperties)((Selmerel.Visualization.ISupportsVisualization)visualizationModel).PlotProperties;
            if (Index == 0)
            {
                // The first row's length decides how many column lists exist, and later rows fill
                // them by position.
                for (int i = 0; i < obj.Length; i++)
                {
                    plotProperties.XAxisDataFrame.Add(new List<double>());
                }
            }

            if (obj.Length != 0)
            {
                AddDataToDataFrame(obj, plotProperties);
            }
        }

        private void AddDataToDataFrame(object[] obj, HistogramProperties plotProperties)
        {
            for (int i = 0; i < obj.Length; i++)
            {
                // Every value in the row must parse as a double, or the row fails partway with
                // earlier columns already extended.
                plotProperties.XAxisDataFrame[i].Add(double.Parse(obj[i].ToString()));
            }
            Index++;
        }


        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            var plotProperties = (HistogramProperties)((Selmerel.Visualization.ISupportsVisualization)visualizationModel).PlotProperties;
            
            for(int j = 0; j < visualizationModel.Layout.Fields.Count; j++)
            {
                // Names are appended in layout order on each call, with no clearing beforehand.
                plotProperties.Fields.Add(visualizationModel.Layout.Fields[j].Name);
            }

            for (int i = 0; i < plotProperties.XAxisDataFrame.Count; i++)
            {
                // No opener is written for column 0; columns 1 onward open variables named data1,
                // data2 and so on.
                if(i != 0)
                {
                    htmlWriter.Write("data" + i.ToString() + " = [\n");
                }
                // Reusing XAxisData lets the shared binning steps below work on one column at a
                // time.
                plotProperties.XAxisData = plotProperties.XAxisDataFrame[i];

                // A single empty or all-zero column stops the whole plot.
                if (plotProperties.XAxisData.All(x => x == 0))
                {
                    throw new CPException(Localizable.Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);
                }

                var itemData = plotProperties.XAxisData.Count;

                var max = plotProperties.XAxisData.Max();
                var min = plotProperties.XAxisData.Min();

                int bins;
                double height;

                var maxValue = max;
                var minValue = min;
                //case : if interval size i.e. width has been defined in the properties of plot
                if (plotProperties.IsWidthDefined)
                {
                    height = plotProperties.Height;
                    bins = (int)Math.Ceiling((maxValue - minValue) / height);
                }
                else
                {
                    bins = plotProperties.isAutoBins ?
                        plotProperties.CalculateBins(itemData) :
                        plotProperties.NumberOfBins;

                    // Height, Min and Max are overwritten for each column, so after the loop they
                    // hold the last column's values.
                    height = plotProperties.Height = plotProperties.CalculateWidth(itemData, maxValue, minValue);
                }

                bins = ValidateBins(bins, height, plotProperties);

                var lowerBound = minValue;
                var upperBound = 0.0;
                var intervalInfo = new Interval(bins, height, lowerBound, upperBound);

                plotProperties.Min = intervalInfo.lowerBound;
                WriteIntervals(htmlWriter, plotProperties, intervalInfo);
                plotProperties.Max = intervalInfo.upperBound;

                // We clear the data after it has been used to avoid duplicated values. Related to DMC-2550.
                plotProperties.XAxisData = new List<double>();
                // Every column's array is closed, including column 0's, whose opener is not
                // written here.
                WriteStopEmbedData(htmlWriter);
            }
        }

        /// <summary>
        /// The same limits as the base histogram: automatic counts are capped at 100, manual counts
        /// must be 2 to 100, and a zero width throws.
        /// </summary>
        private int ValidateBins(int bins, double height, HistogramProperties plotProperties)
        {
            if (plotProperties.isAutoBins)
            {
                if (bins > 100)
                {
                    bins = 100;
                }
                else if (bins < 2 || height == 0)
                {
                    throw new CPException(Localizable.Messages.NumberOfBinsCannotBeCalculated.Text);
                }
            }
            else
            {
                if (bins > 100)
                {
                    throw new CPException(Localizable.Messages.NumberOfBinsCannotBeGreater.Text);
                }

                if (bins < 2)
                {
                    throw new CPException(Localizable.Messages.NumberOfBinsCannotBeLess.Text);
                }

                if (height == 0)
                {
                    throw new CPException(Localizable.Messages.NumberOfBinsCannotBeCalculated.Text);
                }
            }

            if (bins > 50)
            {
                plotProperties.IsLarge = true;
            }

            if (bins > 20)
            {
                plotProperties.AxisLabelRotation = 45;
            }

            return bins;
        }

        /// <summary>
        /// The same bin layout as the base histogram: half-open bins with an inclusive last bin,
        /// plus heat-map edge entries.
        /// </summary>
        private void WriteIntervals(HTMLWriter htmlWriter, HistogramProperties plotProperties, Interval intervalInfo)
        {
            if (plotProperties.plotType == PlotType.HeatMap)
            {
                htmlWriter.Write(FormattableString.Invariant($"[{intervalInfo.lowerBound}, {intervalInfo.lowerBound}, {0}, {intervalInfo.lowerBound}],"));
            }
            double count = 0;

            for (int i = 0; i < intervalInfo.bins; i++)
            {
                intervalInfo.upperBound = intervalInfo.lowerBound + intervalInfo.height;

                int currentCount = plotProperties.XAxisData
                    .Where(num => num >= intervalInfo.lowerBound &&
                        (num < intervalInfo.upperBound || (i == intervalInfo.bins - 1 && num <= intervalInfo.upperBound)))
                    .Count();

                if (plotProperties.IsCumulative)
                {
                    count += currentCount;
                }
                else
                {
                    count = currentCount;
                }

                htmlWriter.Write(
                    FormattableString.Invariant($"[{intervalInfo.lowerBound}, {intervalInfo.upperBound}, {count}, {(intervalInfo.upperBound + intervalInfo.lowerBound) / 2}],"));

                intervalInfo.lowerBound = intervalInfo.upperBound;

            }

            if (plotProperties.plotType == PlotType.HeatMap)
            {
                htmlWriter.Write(FormattableString.Invariant($"[{intervalInfo.upperBound}, {intervalInfo.upperBound}, {0}, {intervalInfo.upperBound}],"));
            }
        }
        private void WriteStopEmbedData(HTMLWriter htmlWriter)
        {
            htmlWriter.Write("];\n");
        }
    }
}
