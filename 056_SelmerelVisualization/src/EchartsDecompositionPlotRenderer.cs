/*
 * Renders a four-panel stacked chart as ECharts JavaScript text, with observed, trend, seasonality
 * and noise each on their own grid, y axis and line series. Embedded data blocks are named data1,
 * data2 and so on by a counter that advances on every StopEmbedData. The series refer to data1 to
 * data4 and the x axis is given data5, so the blocks must be embedded in that order before the
 * options run. SetRestofOptions builds the option object through BuildGraphOptions and then hands
 * it to the inherited AssignOptions.
 */
using System.Text;

namespace Selmerel.Visualization;

internal class EchartsDecompositionPlotRenderer : EchartsPlotRenderer
{
    /// <summary>
    /// Suffix of the next embedded block's variable name; it starts at 1 and is never reset, so one
    /// instance names its blocks data1, data2 and onward across every block it emits.
    /// </summary>
    private int k = 1;
   
    public override string StartEmbedData()
    {
        return "data" + k + " = [";
    }
    
    public override string StopEmbedData()
    {
        string s = base.StopEmbedData();
        // Incrementing only after the base closing text is produced keeps StartEmbedData and
        // StopEmbedData of one block on the same number.
        k++;
        return s;
    }

    public override string SetRestofOptions(PlotPropertiesBase plotProperties)
    {
        var text = new StringBuilder();
        text = BuildGraphOptions(text, plotProperties);
        text = AssignOptions(text);
        return text.ToString();
    }

    public override StringBuilder BuildGraphOptions(StringBuilder javascriptfiletext, PlotPropertiesBase plotPropertiesBase)
    {
        DecompositionPlotProperties properties = (DecompositionPlotProperties)plotPropertiesBase;

        javascriptfiletext.Append("option = {\n");

        javascriptfiletext = AddtitleOptions(javascriptfiletext, properties.Title, properties.Subtitle).Append(",\n");
        javascriptfiletext = AddEmptytooltipOptions(javascriptfiletext).Append(",\n");
        javascriptfiletext = AddDataZoomOptionsHorizontal(javascriptfiletext, 
            new ZoomOptions(0, 100, properties.EnableDataZoom, properties.FilterZoom, false)).Append(",\n");
        javascriptfiletext = AddGridOption(javascriptfiletext).Append(",\n");
        // The x axis is given data5, the block embedded after the four series blocks.
        javascriptfiletext = AddXAxisOptionsBaseWithGridIndex(javascriptfiletext, 4, 
            properties.XAxisLabel, 3, "data5").Append(",\n");
        javascriptfiletext = AddYAxisOptionsWithGridFormat(javascriptfiletext).Append(",\n");

        javascriptfiletext.Append("series:[\n");

        // Series i reads data{i+1} and binds to x and y axis index i, so the first four blocks
        // must be embedded in the same order as the y axis fields: Observed, Trend, Seasonality,
        // Noise.
        for (int i = 0; i < 4; i++)
        {
            javascriptfiletext = AddLineSeriesWithDataAndGridIndex(javascriptfiletext, $"data{i + 1}", i, i).Append(",\n");
        }

        javascriptfiletext.Append("]\n");
        javascriptfiletext.Append("};\n");


        return javascriptfiletext;
    }

    private StringBuilder AddGridOption(StringBuilder text)
    {
        // Panels are stacked top-down in steps of 23% with a height of 20%: tops at 7%, 30%, 53%
        // and 76%, the last ending at 96%, leaving a 3% gap between panels.
        var gridX = 15;
        var gridY = 7;
        var gridHeight = 20;
        var gridWidth = 75;
        text.Append("grid: [\n");
        for (int i = 0; i < 4; i++)
        {
            text.Append(
          $"    {{x: '{gridX}%', y: '{gridY}%', width: '{gridWidth}%', height: '{gridHeight}%'," +
                $"borderColor: 'rgba(0, 0, 0, 1)', show: true}},\n");

            gridY += 23;
        }

        text.Append("]\n");

       

        return text;
    }

    private StringBuilder AddYAxisOptionsWithGridFormat(StringBuilder text)
    {
        // The loop index is also the gridIndex, so each label sits on the panel at the same
        // position as the matching series.
        string[] fields = { "Observed", "Trend", "Seasonality", "Noise" };

        text.Append("yAxis: [\n");
        for (int i = 0; i < fields.Length; i++)
        {
            // The emitted formatter shortens large ticks: 2500000 shows as 2.5M, -1500 as -1.5K,
            // and anything under 1000 in magnitude is left as is.
            text.Append(
                        $"  {{\n" +
                        $"    type: 'value',\n" +
                        $"    gridIndex: {i},\n" +
                        $"    name: \"{fields[i]}\",\n" +
                        $"    nameLocation: 'middle',\n" +
                        $"    nameGap: 40,\n" +
                        $"    scale: true,\n" +
                        $"    splitLine:{{\n" +
                        $"        show: false\n" +
                        $"    }},\n" +
                        $"    axisLabel: {{\n" +
                        $"        formatter: function(value,index){{\n" +
                        $"            let val = value;\n" +
                        $"            if (Math.abs(value) >= 1000000000) {{\n" +
                        $"                val = value/1000000000 + 'B';\n" +
                        $"            }}\n" +
                        $"            else if (Math.abs(value) >= 1000000) {{\n" +
                        $"                val = value/1000000 + 'M';\n" +
                        $"            }}\n" +
                        $"            else if (Math.abs(value) >= 1000) {{\n" +
                        $"                val = value/1000 + 'K';\n" +
                        $"            }}\n" +
                        $"            else if (Math.abs(value) < 1000) {{\n" +
                        $"                val = value;\n" +
                        $"            }}\n" +
                        $"            return val;\n" +
                        $"        }}\n" +
                        $"    }}\n" +
                        $"}},\n");
        }

        text.Append("]\n");
        return text;
    }

    /// <summary>
    /// x and y pick axes by index; since each y axis is bound to its own grid, the y index decides
    /// which panel the line is drawn in.
    /// </summary>
    private StringBuilder AddLineSeriesWithDataAndGridIndex(StringBuilder text, string data, int x, int y)
    {
        text.Append(
            $"{{\n" +
            $"    type: 'line',\n" +
            $"    data: {data},\n" +
            $"    xAxisIndex: {x},\n" +
            $"    yAxisIndex: {y}\n" +
            $"}}\n");
        return text;
    }
}
