/*
 * While reading input it writes each record's second cell as a comma-terminated value. After input
 * it reopens SourceFilePath with a layout extended by output headers and writes the Tindex column
 * of every row as quoted, encoded strings. It follows the provider's embed-data start.
 * SourceFilePath, Context and plotProvider must be set before EndOfInputCalculation; the
 * parameterless constructor leaves plotProvider null.
 */
using Selmerel.Visualization;
using Selmerel.Transfer.Dataflow;
using System.Text.Encodings.Web;

namespace Selmerel.Transfer;

internal class PlotHandlerDecompositionPlot : PlotHandlerBase
{
    public PlotHandlerDecompositionPlot()
    {
    }

    public PlotHandlerDecompositionPlot(EChartsPlotProvider plotProvider) : base(plotProvider)
    {
    }

    public override bool ProcessMultipleFiles => true;

    public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
        var dataIndex = obj[1];

        writer.Write($"{dataIndex},");
    }

    public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
        DelimitedLayout tempLayout = ((DataflowItemDataTimeSeriesPlots)visualizationModel).AddOutputLayoutHeaders(visualizationModel.Layout);
        
        var tempReader = new DelimitedReader(tempLayout, SourceFilePath, Context);
        
        tempReader.Open();

        writer.Write(plotProvider.StartEmbedData());

        // Process returns null at end of file, which ends the loop before the reader is closed.
        while (true)
        {
            var record = tempReader.Process();

            if (record == null)
            {
                break;
            }

            WriteRecord(record, writer, ((DataflowItemDataTimeSeriesPlots)visualizationModel).Tindex);
        }

        tempReader.Close();
    }

    private void WriteRecord(RecordObject record, HTMLWriter writer, int index)
    {
        var row = record.Values;
        // The cell is turned to text, JavaScript-encoded and wrapped in double quotes, so each
        // value is a string literal.
        writer.Write($"\"{JavaScriptEncoder.Default.Encode($"{row[index]}")}\",");
    }
}
