/*
 * Builds a histogram from one numeric field. Each input row adds its first value to a buffer, and
 * at end of input the buffer is split into equal-width bins. Each bin's bounds, count and midpoint
 * are written out as JavaScript array entries. AssignProperties runs per row before
 * EndOfInputCalculation, which clears the buffer afterwards so the next group starts empty.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer
{
    internal class PlotHandlerSpike : PlotHandlerHistogramDataPrep
    {
        public override void AssignProperties(object?[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {
            var spikeProperties = ((SpikeProperties)((ISupportsVisualization)visualizationModel).PlotProperties);
            // Unboxing to double requires the first field to hold a boxed double. An empty row or
            // a null first field is skipped and counts toward no bin.
            if (obj.Length > 0 && obj[0] != null)
                spikeProperties.XAxisData.Add((double)obj[0]);
        }

        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            var spikeProperties = ((SpikeProperties)((ISupportsVisualization)visualizationModel).PlotProperties);
            if (!spikeProperties.isAutoBins && spikeProperties.NumberOfBins > spikeProperties.XAxisData.Count)
            {
                throw new Exception(Localizable.Messages.NumberOfBinsCannotBeGreater.Text);
            }
            // All returns true on an empty sequence, so a group with no values is also rejected
            // here.
            if(spikeProperties.XAxisData.All( x => x ==0))
            {
                throw new Exception(Localizable.Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);
            }
            int count = spikeProperties.XAxisData.Count;
            int n = spikeProperties.isAutoBins ? spikeProperties.CalculateBins(count) : spikeProperties.NumberOfBins;
            var max = spikeProperties.XAxisData.Max();
            var min = spikeProperties.XAxisData.Min();
            // The width is rounded up to a whole number, so the bins cover at least the full
            // range. With min 0, max 10 and 3 bins, 10/3 rounds up to 4, giving [0,4), [4,8) and
            // [8,12]. The width is also stored as Height.
            var width = spikeProperties.Height = (int)Math.Ceiling((max - min) / n);
            var lowerBound = min;

            for (int i = 0; i < n; i++)
            {
                var upperBound = (lowerBound + width);

                // Bins are half-open, so a value equal to an upper bound falls into the next bin; the last bin also includes its upper bound.
                var x = spikeProperties.XAxisData.Where(num => num >= lowerBound && (num < upperBound || (i == n - 1 && num <= upperBound))).Count();

                // Each bin is written as lower bound, upper bound, count and midpoint with
                // invariant formatting, so decimals use a dot whatever the current culture.
                htmlWriter.Write(FormattableString.Invariant($"[{lowerBound}, {upperBound}, {x}, {(upperBound + lowerBound) / 2}],"));


                // Min and Max are only ever widened, so after the loop they span at least every
                // bin written.
                if(lowerBound < spikeProperties.Min)
                {
                    spikeProperties.Min = lowerBound;
                }
                if(upperBound > spikeProperties.Max)
                {
                    spikeProperties.Max = upperBound;
                }

                lowerBound = upperBound;
            }
            spikeProperties.XAxisData = new System.Collections.Generic.List<double>();
        }
    }
}
