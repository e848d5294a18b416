/*
 * Produces symmetry-plot points. Values from the DataIndex field are buffered per row; at end of
 * input they are sorted, and the i-th smallest value is paired with the i-th largest. Each pair is
 * written as the two distances from the median, and the buffer is then cleared for the next group.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    internal class PlotHandlerSymmetry : PlotHandlerBase
    {
        public override void AssignProperties(object?[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {
            var symmetryProperties = ((SymmetryProperties)((ISupportsVisualization)visualizationModel).PlotProperties);
            var index = symmetryProperties.DataIndex;

            // The field's text is parsed by double.Parse under the current culture, and null
            // fields are skipped.
            if (obj.Length > 0 && obj[index] != null)
                symmetryProperties.XAxisData.Add(double.Parse(obj[index].ToString()));
        }

        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            var symmetryProperties = ((SymmetryProperties)((ISupportsVisualization)visualizationModel).PlotProperties);
            // All returns true on an empty list, so a group with no values also throws here.
            if (symmetryProperties.XAxisData.All(x => x == 0))
            {
                throw new Exception(Localizable.Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);
            }
            symmetryProperties.XAxisData = symmetryProperties.XAxisData.OrderBy(x => x).ToList();
            // n is the count halved and rounded up, so for an odd count the middle value pairs
            // with itself. Example: sorted 1, 2, 4, 7, 9 has median 4 and writes [3, 5], [2, 3],
            // [0, 0].
            int n = (int)Math.Floor((symmetryProperties.XAxisData.Count + 1) / 2.0);
            int count = symmetryProperties.XAxisData.Count();
            double median = count % 2 == 0 ? (symmetryProperties.XAxisData[(count / 2)-1] + symmetryProperties.XAxisData[count / 2]) / 2 : symmetryProperties.XAxisData[count / 2];
            for (int i = 0; i < n; i++)
            {
                var x1 = median - symmetryProperties.XAxisData[i];
                var x2 = symmetryProperties.XAxisData[count - 1 - i] - median;

                htmlWriter.Write(FormattableString.Invariant($"[{x1}, {x2}],"));
            }
            symmetryProperties.XAxisData = new List<double>();
        }
    }
}
