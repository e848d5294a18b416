/*
 * Collects the value at DataIndex from each record. At end of input it writes symmetry points,
 * pairing the distance of the i-th value below the median with the distance of the i-th value from
 * the end above it, and then resets the list.
 */
using Selmerel.Localization;
using Selmerel.Visualization;
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
	internal class PlotHandlerSymmetry : PlotHandlerBase
	{
       public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {
            var plotProperties = (SymmetryProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
            int index = plotProperties.DataIndex;
            if (obj.Length != 0 && obj[index] != null)
            {
                plotProperties.XAxisData.Add(double.Parse(obj[index].ToString()));
            }
        }

        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            var plotProperties = (SymmetryProperties)((ISupportsVisualization)visualizationModel).PlotProperties;

            if (plotProperties.XAxisData.All(x => x == 0))
            {
                throw new Exception(Localizable.Messages.VisualizationCannotGenerateGraphDueToZeroValues.Text);
            }

            // Values are used in the order received. With 5 values there are 3 pairs, (0,4), (1,3)
            // and (2,2), around element 2; with 4 values there are 2 pairs around the mean of
            // elements 1 and 2.
            var dataCount = (int)Math.Floor((plotProperties.XAxisData.Count + 1) / 2.0);

            var rawDataCount = plotProperties.XAxisData.Count();
            var median = (rawDataCount % 2) == 0
                ? (plotProperties.XAxisData[((rawDataCount / 2) - 1)] + plotProperties.XAxisData[(rawDataCount / 2)]) / 2
                : plotProperties.XAxisData[(rawDataCount / 2)];

            for (var i = 0; i < dataCount; i++)
            {
                var point1 = median - plotProperties.XAxisData[i];
                var point2 = plotProperties.XAxisData[rawDataCount - 1 - i] - median;

                // Doubles in the interpolation are formatted with the current culture.
                htmlWriter.Write($"[{point1}, {point2}],");
            }

            plotProperties.XAxisData = new List<double>();
        }
    }
}
