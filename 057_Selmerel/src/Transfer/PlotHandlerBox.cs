/*
 * Collects box-plot values into BoxProperties, either for a single field or per record index, and
 * after input writes an ECharts dataset chain. The chain has a source array of rows, a boxplot
 * transform, and a dataset reading transform result 1 of dataset index 1. The transform's
 * itemNameFormatter looks names up in a JavaScript const named dimensions. SetDimensions writes
 * that const from the included layout fields, so it must be on the page before the chart is built.
 */
using System.Text;
using System.Text.Encodings.Web;
using System.Linq;
using Selmerel.Visualization;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class PlotHandlerBox : PlotHandlerBase
{
    /// <summary>
    /// Advances only in multi-field mode and keeps counting across calls on the same instance.
    /// </summary>
    public int RecordIndex;
    public override bool ProcessAllFields => true;
    public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
        var plotProperties = (BoxProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
        
        if (plotProperties.BoxForSingleField)
        {
            plotProperties.AddValuesOfSingleField(obj);
        }
        else
        {
            // Each record goes in under its running record index, which is then advanced for the
            // next record.
            plotProperties.AddValues(obj, RecordIndex);
            RecordIndex += 1;
        }
    }

    public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
    {
        var plotProperties = (BoxProperties)((ISupportsVisualization)visualizationModel).PlotProperties;
        WriteDataToHTML(plotProperties, htmlWriter);
    }

    private void WriteDataToHTML(BoxProperties plotProperties, HTMLWriter htmlWriter)
    {
        var sb = new StringBuilder();
        // The text is a fragment: it opens with the source object, and the enclosing array
        // brackets are left to the caller.
        sb.Append("\n{\nsource: [\n");

        foreach (double[] nums in plotProperties.DataValues)
        {
            // One bracketed row per value array, each followed by a comma.
            sb.Append("         [" + nums.ToDelimitedString() + "],\n");
        }

        sb.Append("       ]\n   },\n" +
            "   {\n" +
            "       transform: {\n" +
            "         type: 'boxplot',\n" +
            "         config: {\n" +
            "              itemNameFormatter: function (params) {\n" +
            "                 return dimensions[params.value];\n" +
            "             }\n" +
            "         }\n" +
            "       }\n" +
            "   },\n" +
            "   {\n" +
            "         fromDatasetIndex: 1,\n" +
            "         fromTransformResult: 1\n" +
            "   }\n");
        htmlWriter.Write(sb.ToString());
    }

    public override void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
    {
        WriteDimensions(visualizationModel.Layout, htmlWriter);
    }

    private void WriteDimensions(BaseLayout layout, HTMLWriter htmlWriter)
    {
        htmlWriter.Write("const dimensions = [");
        // Only included fields are written, in layout order, so dimension indices match the
        // columns kept in the source rows.
        foreach (RecordField item in layout.Meta.Elements)
        {
            if (item.IsIncluded)
            {
                htmlWriter.Write("\"" + JavaScriptEncoder.Default.Encode(item.Name ?? string.Empty) + "\",");
            }
        }
        htmlWriter.Write("];\n");
    }
}
