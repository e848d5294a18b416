/*
 * Extends the histogram handler so that every column of the incoming records is binned separately.
 * Records are split into one value list per column. At end of input each list in turn is loaded
 * into XAxisData, binned and written as its own bracketed array of interval tuples. Each column's
 * lower bound, final upper bound and width are gathered along the way and written afterwards as
 * three JavaScript arrays.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System.Text;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

public class PlotHandlerHistogramPreAnalytics : PlotHandlerHistogram
{
    /// <summary>
    /// Counts stored records. While it is zero, each call creates one empty list per record column,
    /// so an empty first record creates none and leaves the next call to try again.
    /// </summary>
    private int Index = 0;


    public override void AssignProperties(object[] obj,
		DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
        var plotProperties = visualizationModel.PlotProperties as HistogramProperties;

        if (Index == 0)
        {
            for (int i = 0; i < obj.Length; i++)
                plotProperties.XAxisDataFrame.Add(new List<double>());
        }

        if (obj.Length == 0)
            return;

        AddDataToDataFrame(obj, plotProperties);
    }

    private void AddDataToDataFrame(object[] obj, HistogramProperties plotProperties)
    {
        for (int i = 0; i < obj.Length; i++)
            if (obj[i] != null)
                plotProperties.XAxisDataFrame[i].Add(double.Parse(obj[i].ToString()));

        Index++;
    }

    public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel,
		HTMLWriter htmlWriter)
    {
        var plotProperties = visualizationModel.PlotProperties as HistogramProperties;

        for (int i = 0; i < visualizationModel.Layout.Fields.Count; i++)
        {
            if (visualizationModel.Layout.Fields[i].IsIncluded)
                plotProperties.Fields.Add(visualizationModel.Layout.Fields[i].Name);
        }

        StringBuilder intervalMin = new StringBuilder();
        StringBuilder intervalMax = new StringBuilder();
        StringBuilder intervalWidth = new StringBuilder();

        intervalMin.Append("var minAllFields = [");
        intervalMax.Append("var maxAllFields = [");
        intervalWidth.Append("var intervalAllFields = [");

        for (int j = 0; j < plotProperties.XAxisDataFrame.Count; j++)
        {
            htmlWriter.Write("[ ");
            // XAxisData is pointed at this column's list so that the binning and writing steps
            // work on one column at a time. The all-zero check also rejects a column that received
            // no values, because All is true on an empty list.
            plotProperties.XAxisData = plotProperties.XAxisDataFrame[j];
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
                bins = (int)Math.Ceiling((max - min) / height);
            }
            else
            {
                bins = plotProperties.isAutoBins
                    ? plotProperties.CalculateBins(count)
                    : plotProperties.NumberOfBins;

                // Unlike the base handler, the width here always comes from CalculateWidth, even
                // when the bin count is fixed.
                plotProperties.Height = height = plotProperties.CalculateWidth(count, max, min);
            }

            bins = ValidateBins(bins, height, plotProperties);

            var intervalInfo = new Interval(bins, height, min);

            plotProperties.Min = intervalInfo.lowerBound;

            // The last bin includes its upper bound and is stretched to the maximum, so every
            // value falls in a bin.
            WriteIntervals(htmlWriter, plotProperties, intervalInfo);

            plotProperties.Max = intervalInfo.upperBound;
            plotProperties.XAxisData = new List<double>();


            // Each column array is closed with a comma, and the statement terminator follows only
            // the last one.
            WriteStopEmbedData(htmlWriter);
            if (j == plotProperties.XAxisDataFrame.Count - 1)
                htmlWriter.Write("];\n");


            // Min, Max and Height are shared by all columns, so this column's values are appended
            // here before the next pass overwrites them. Invariant formatting keeps a decimal
            // point in the JavaScript, and every element is followed by a comma.
            intervalMin.Append(FormattableString.Invariant($"{plotProperties.Min},"));
            intervalMax.Append(FormattableString.Invariant($"{plotProperties.Max},"));
            intervalWidth.Append(FormattableString.Invariant($"{plotProperties.Height},"));
        }

        htmlWriter.Write(intervalMin + "];\n");
        htmlWriter.Write(intervalMax + "];\n");
        htmlWriter.Write(intervalWidth + "];\n");
    }

    /// <summary>
    /// This is a private copy of the base rules: automatic counts over 100 are clamped, while
    /// manual counts outside 2 to 100 or a zero width are rejected.
    /// </summary>
    private int ValidateBins(int bins, double height, HistogramProperties plotProperties)
    {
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
        if (plotProperties.plotType == PlotType.Bar)
        {
            htmlWriter.Write(
                FormattableString.Invariant($"[{intervalInfo.lowerBound}, {intervalInfo.lowerBound}, {0}, {intervalInfo.lowerBound}],"));
        }

        double previousBinCount = 0;
        for (int i = 0; i < intervalInfo.bins; i++)
        {
            intervalInfo.upperBound = intervalInfo.lowerBound +
                                      intervalInfo.height;
            // The stretch uses this column's own maximum because plotProperties.Max is only
            // updated after this call, so it does not hold this column's data maximum.
            if (i == intervalInfo.bins - 1)
                intervalInfo.upperBound = Math.Max(intervalInfo.upperBound, plotProperties.XAxisData.Max());

            int currentBinCount = plotProperties.XAxisData.Where(num =>
                num >= intervalInfo.lowerBound && (num < intervalInfo.upperBound ||
                    (i == intervalInfo.bins - 1 && num <= intervalInfo.upperBound))).Count();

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

    private void WriteStopEmbedData(HTMLWriter htmlWriter)
    {
        htmlWriter.Write("],\n");
    }
}
