/*
 * Builds histogram bins. The first field of each record is collected as a double; at end of input
 * the values are split into equal-width bins, each written as [lower, upper, count, midpoint], and
 * then the collected list is reset.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer
{
	internal class PlotHandlerSpike : PlotHandlerHistogramDataPrep
    {
        public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {
            var plotProperties = (SpikeProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
            // Empty records and null first fields are skipped; the cast only unboxes a double, so
            // the field must already hold one.
            if (obj.Length != 0 && obj[0] != null)
            {
                plotProperties.XAxisData.Add((double)obj[0]);
            }
        }
        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            var plotProperties = (SpikeProperties)((ISupportsVisualization)visualizationModel).PlotProperties;

            if (!plotProperties.isAutoBins && plotProperties.NumberOfBins > plotProperties.XAxisData.Count)
            {
                throw new Exception(Localizable.Messages.NumberOfBinsCannotBeGreater.Text);
            }

            if (plotProperties.XAxisData.All(x => x == 0))
            {
                throw new Exception(Localizable.Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);
            }

            var dataCount = plotProperties.XAxisData.Count;
            var binsCount = plotProperties.isAutoBins ? plotProperties.CalculateBins(dataCount) : plotProperties.NumberOfBins;

            var max = plotProperties.XAxisData.Max();
            var min = plotProperties.XAxisData.Min();
            // The width is rounded up to a whole number and also stored in Height: min 0, max 10
            // and 4 bins give 2.5, rounded to 3, and bins 0-3, 3-6, 6-9 and 9-12, the last
            // reaching past max.
            var width = plotProperties.Height = (int)Math.Ceiling((max - min) / binsCount);
            double lowerBound = min;
            double upperBound = 0;
            for (var i = 0; i < binsCount; i++)
            {
                upperBound = lowerBound + width;
	            // Lower bounds are inclusive and upper bounds exclusive. A value equal to max is
	            // always counted in the last bin.
	            var numCount = plotProperties.XAxisData.Where(num => num >= lowerBound && (num < upperBound || (i == binsCount - 1 && num == max))).Count();
                htmlWriter.Write(FormattableString.Invariant($"[{lowerBound}, {upperBound}, {numCount}, {(upperBound + lowerBound) / 2}],"));
                // Min and Max are widened whenever a bin reaches beyond them.
                if (lowerBound < plotProperties.Min) { plotProperties.Min = lowerBound; }
                if (upperBound > plotProperties.Max) { plotProperties.Max = upperBound; }
                lowerBound = upperBound;
            }

            // A fresh list leaves nothing behind for a later run.
            plotProperties.XAxisData = new List<double>();
        }
    }
}
