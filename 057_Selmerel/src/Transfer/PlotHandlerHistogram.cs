/*
 * Builds a histogram from one numeric column. Each record adds the value at DataIndex, and at end
 * of input the values are split into bins and written as [lower, upper, count, midpoint] tuples.
 * Bin count and width come from a fixed width, a fixed bin count or the automatic calculations,
 * and ValidateBins checks them before WriteIntervals counts the values in each bin.
 */
using Selmerel.Core;
using Selmerel.Visualization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

public class PlotHandlerHistogram : PlotHandlerBase
{
    public override void AssignProperties(object[] obj,
		DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
        var plotProperties = visualizationModel.PlotProperties as HistogramProperties;
        int dataindex = plotProperties.DataIndex;


        // Empty records and null cells are skipped, and other cells must parse with double.Parse
        // under the current culture.
        if (obj.Length == 0 || obj[dataindex] == null)
            return;

        plotProperties.XAxisData.Add(double.Parse(obj[dataindex].ToString()));
    }

    public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel,
		HTMLWriter htmlWriter)
    {
        var plotProperties = visualizationModel.PlotProperties as HistogramProperties;

        //for zero-values
        if (plotProperties.XAxisData.All(x => x == 0))
            throw new CPException(Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);

        int count = plotProperties.XAxisData.Count;
        int bins;

        double height;
        double max = plotProperties.XAxisData.Max();
        double min = plotProperties.XAxisData.Min();

        if (plotProperties.IsWidthDefined)
        {
            height = plotProperties.Height;
            // A defined width fixes the height and derives the bin count: min 0, max 10 and width
            // 3 give Ceiling(3.33) = 4 bins. If max equals min this gives 0 bins, which
            // ValidateBins rejects.
            bins = (int)Math.Ceiling((max - min) / height);
        }
        else
        {
            bins = plotProperties.isAutoBins
                ? plotProperties.CalculateBins(count)
                : plotProperties.NumberOfBins;

            // With a fixed bin count the width is the range divided by the count, rounded to two
            // places, so a range of 10 over 4 bins gives 2.5.
            plotProperties.Height = height = plotProperties.isAutoBins
                ? plotProperties.CalculateWidth(count, max, min)
                : Math.Round((max - min) / bins, 2);
        }

        bins = ValidateBins(bins, height, plotProperties);

        var intervalInfo = new Interval(bins, height, min);

        plotProperties.Min = intervalInfo.lowerBound;
        // Max must hold the data maximum while WriteIntervals runs, because that method reads it
        // to stretch the last bin. It is replaced after the call.
        plotProperties.Max = max;

        WriteIntervals(htmlWriter, plotProperties, intervalInfo);

        plotProperties.Max = intervalInfo.upperBound;
        plotProperties.XAxisData = new List<double>();
    }

    private int ValidateBins(int bins, double height, HistogramProperties plotProperties)
    {
        // In automatic mode a count over 100 is clamped to 100 and the height is left unchanged,
        // and the zero-height check runs only when no clamping happened. In manual mode each bound
        // raises its own message.
        if (plotProperties.isAutoBins)
        {
            if (bins > 100)
                bins = 100;
            else if (bins < 2 || height == 0)
                throw new CPException(Messages.NumberOfBinsCannotBeCalculated.Text);
        }
        else
        {
            if (bins > 100)
                throw new CPException(Messages.NumberOfBinsCannotBeGreater.Text);
            if (bins < 2) throw new CPException(Messages.NumberOfBinsCannotBeLess.Text);
            if (height == 0) throw new CPException(Messages.NumberOfBinsCannotBeCalculated.Text);
        }

        if (bins > 50)
            plotProperties.IsLarge = true;

        if (bins > 20)
            plotProperties.AxisLabelRotation = 45;

        return bins;
    }

    private void WriteIntervals(HTMLWriter htmlWriter, HistogramProperties plotProperties, Interval intervalInfo)
    {
        // For bar plots, zero-count tuples at the first lower bound and at the last upper bound
        // bracket the bins so the outline starts and ends at zero.
        if (plotProperties.plotType == PlotType.Bar)
        {
            htmlWriter.Write(
                FormattableString.Invariant($"[{intervalInfo.lowerBound}, {intervalInfo.lowerBound}, {0}, {intervalInfo.lowerBound}],"));
        }

        double previousBinCount = 0;
        for (var i = 0; i < intervalInfo.bins; i++)
        {
            intervalInfo.upperBound = intervalInfo.lowerBound +
                                      intervalInfo.height;

            // Adding the height step by step can fall short of Max, so the last bin is widened and
            // closed at its top. With values 0, 2.5, 5 and 10, width 2.5 and four bins, each of
            // [0,2.5), [2.5,5), [5,7.5) and [7.5,10] counts one value.
            if (i == intervalInfo.bins - 1 &&
                intervalInfo.upperBound < plotProperties.Max)
            {
                intervalInfo.upperBound = plotProperties.Max;
            }


            int currentBinCount;
            if (i == intervalInfo.bins - 1)
            {
                currentBinCount = plotProperties.XAxisData.Where(num =>
                    num >= intervalInfo.lowerBound && num <= intervalInfo.upperBound).Count();
            }
            else
            {
                currentBinCount = plotProperties.XAxisData.Where(num =>
                    num >= intervalInfo.lowerBound && num < intervalInfo.upperBound).Count();
            }


            // In cumulative mode the written count is the running total of all bins so far.
            if (plotProperties.IsCumulative)
                previousBinCount += currentBinCount;
            else
                previousBinCount = currentBinCount;
            htmlWriter.Write(
                FormattableString.Invariant($"[{intervalInfo.lowerBound}, {intervalInfo.upperBound}, {previousBinCount}, {(intervalInfo.upperBound + intervalInfo.lowerBound) / 2}],"));
            intervalInfo.lowerBound = intervalInfo.upperBound;
        }

        if (plotProperties.plotType == PlotType.Bar)
        {
            htmlWriter.Write(
                FormattableString.Invariant($"[{intervalInfo.upperBound}, {intervalInfo.upperBound}, {0}, {intervalInfo.upperBound}],"));
        }
    }
}
