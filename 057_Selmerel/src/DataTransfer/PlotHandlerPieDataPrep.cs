/*
 * Writes pie-chart column names as a JavaScript array and sets the legend offset from the
 * data-status labels seen among them.
 */
using System.Text.Encodings.Web;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer;

public class PlotHandlerPieDataPrep : PlotHandlerPie
{
    public PlotHandlerPieDataPrep(PlotPropertiesBase plotProperties, HTMLWriter htmlWriter) : base(plotProperties, htmlWriter)
    {
    }
    
    /// <summary>
    /// These flags are never reset, so labels seen in an earlier call still count in later calls on
    /// the same handler.
    /// </summary>
    private bool healthy = false;
    private bool missing = false;
    private bool invalid = false;

    public override void SetDimensions(DataflowItemDataVisualization visualizationModel, HTMLWriter htmlWriter, string[] dataIn)
    {
        var prop = (PieProperties)visualizationModel.PlotProperties;
        var dataIndex = prop.DataIndex;

        htmlWriter.Write("const dimensions2 = [");
        var index = 0;
        foreach (string value in dataIn)
        {

            // The data column is left out of the array unless aggregating by Mean, but its name is
            // still classified below.
            if (prop.AggregateType == AggregateType.Mean || index != dataIndex)
            {
                var d = JavaScriptEncoder.Default.Encode(value);
                htmlWriter.Write("\"" + d + "\",");

            }

            if (value == "Healthy Data")
            {
                healthy = true;
            }
            else if (value == "Missing Data")
            {
                missing = true;
            }
            else
            {
                // Any value other than the two exact labels counts as invalid, including the data
                // column's own name.
                invalid = true;
            }
            // The offset is set only at the last element, so an empty array leaves LegendsTop
            // unchanged.
            if (index == dataIn.Length - 1) //this will happen once for each data.   
            {

                if (healthy == true && missing == true && invalid == true)//all true
                {
                    // Example: ["Healthy Data","Missing Data"] sets two flags, giving 35. One kind
                    // gives 40, and all three give 30.
                    prop.LegendsTop = 30;
                }
                else if ((healthy == true && missing == true) || (missing == true && invalid == true) || (healthy == true && invalid == true))//contains only two of the above values. 
                {
                    prop.LegendsTop = 35;
                }
                else//contains only one of the above values. 
                {
                    prop.LegendsTop = 40;
                }
                }
                 index++;
        }

        htmlWriter.Write("];\n");
    }
}
