/*
 * Streams a single column of a time-series decomposition into the page as comma-terminated array
 * items. During input, AssignProperties writes each row's second value straight to the writer. At
 * end of input, EndOfInputCalculation reopens the source file through a DelimitedReader, using the
 * layout with output headers added. It writes the provider's embed-data opener, then one JSON
 * string per record taken from column Tindex. Records are read until Process returns null, and the
 * reader is closed afterwards.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using System;
using System.Text.Json;

namespace Selmerel.DataTransfer
{
    internal class PlotHandlerDecompositionPlot : PlotHandlerBase
    {
        public override bool ProcessMultipleFiles => true;

        public PlotHandlerDecompositionPlot() { }
        public PlotHandlerDecompositionPlot(EChartsPlotProvider plotProvider)
            : base(plotProvider) { }

        public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {
            // Written as is, with only a trailing comma, so the value is not quoted or escaped the
            // way WriteRecord's values are.
            var data = obj[1];
            writer.Write($"{data},");
        }

        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {
            var delimitedReader = new DelimitedReader(
                ((DataflowItemDataTimeSeriesPlots)visualizationModel).AddOutputLayoutHeaders(visualizationModel.Layout), SourceFilePath, Context);
            delimitedReader.Open();
            writer.Write(plotProvider.StartEmbedData());
            while (true)
            {
                var record = delimitedReader.Process();
                // A null record marks the end of the file and is the only way out of the loop.
                if (record == null)
                    break;
                WriteRecord(record, writer, ((DataflowItemDataTimeSeriesPlots)visualizationModel).Tindex);
            }
            delimitedReader.Close();
        }
        private void WriteRecord(RecordObject record, HTMLWriter writer, int index)
        {
            var values = record.Values;
            // Converting to text first and then serializing always yields a quoted, escaped JSON
            // string, for example 12.5 becomes "12.5", followed by a comma.
            writer.Write($"{JsonSerializer.Serialize(Convert.ToString(values[index]))},");
        }
    }
}
