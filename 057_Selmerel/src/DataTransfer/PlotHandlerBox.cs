/*
 * Gathers rows into BoxProperties as they arrive and writes them out at end of input as ECharts
 * dataset objects. AssignProperties runs once per row, hands the row and its running position to
 * BoxProperties, then advances RecordIndex. EndOfInputCalculation reads the collected DataValues
 * back and emits three objects: a source dataset of one array per entry, a boxplot transform over
 * it, and a dataset taken from that transform's result.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Visualization;
using System.Text;

namespace Selmerel.DataTransfer
{
    public class PlotHandlerBox : PlotHandlerBase
    {
        public override bool ProcessAllFields => true;

        /// <summary>
        /// Position of the next row; it starts at zero and increases by one per AssignProperties
        /// call, and nothing here resets it.
        /// </summary>
        public int RecordIndex;
        public override void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
        {
            ((BoxProperties)((Selmerel.Visualization.ISupportsVisualization)visualizationModel).PlotProperties).AddValues(obj, RecordIndex);
            RecordIndex++;
        }

        public override void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter htmlWriter)
        {
            BoxProperties plotProperties = (BoxProperties)((Selmerel.Visualization.ISupportsVisualization)visualizationModel).PlotProperties;

            WriteDataToHTML(plotProperties, htmlWriter);
        }

        private void WriteDataToHTML(BoxProperties plotProperties, HTMLWriter htmlWriter)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // Opens the first object and its source array; the trailing literal below closes both.
            stringBuilder.Append("\n{\nsource: [\n");

            foreach (double[] dataValue in plotProperties.DataValues)
            {
                // Each entry becomes one bracketed, delimited row ending in a comma, so the source
                // array always has a trailing comma.
                stringBuilder.Append("         [" + dataValue.ToDelimitedString() + "],\n");
            }

            // Closes the source dataset, adds a boxplot transform dataset, then a third dataset
            // that reads transform result 1 of dataset 1.
            stringBuilder.Append(@"       ]
   },
   {
       transform: {
         type: 'boxplot',
         config: { itemNameFormatter: 'expr {value}' }
       }
   },
   {
         fromDatasetIndex: 1,
         fromTransformResult: 1
   }
");

            htmlWriter.Write(stringBuilder.ToString());
        }
    }
}
