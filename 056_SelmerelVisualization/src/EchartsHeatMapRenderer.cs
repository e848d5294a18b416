/*
 * Renders a heat map as ECharts JavaScript text, both for correlation matrices and, when
 * IsDecisionTree is set, for a confusion matrix. SetXValues, SetYValues and the embed methods emit
 * the category labels and cell rows as the constants xData, yData and dataSet. SetRestofOptions
 * then aliases them, builds the option object and assigns it. Cells are addressed by position:
 * value[0] is the x category index, value[1] the y category index and value[2] the value shown as
 * label and colour. The decision-tree flag changes the axis names, tooltip text, grid width and
 * whether the visual map is shown.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;


namespace Selmerel.Visualization;

internal class EchartsHeatMapRenderer : EchartsPlotRenderer
{
    /// <summary>
    /// Data is embedded as one array constant named dataSet, which AddVariables later exposes as
    /// data.
    /// </summary>
    public override string StartEmbedData()
    {
        return "const dataSet = [";
    }

    public override string StopEmbedData()
    {
        return "];\n";
    }

    public override string SetXValues(string[] arr)
    {
        // Each label is JavaScript-encoded and wrapped in single quotes, so a label such as it's
        // becomes 'it\'s' and cannot close the string early.
        string str = string.Join(",", arr.Select(x => string.Format("'{0}'", HttpUtility.JavaScriptStringEncode(x))).ToList());
        return "const xData = [" + str + "];\n";
    }

    public override string SetYValues(string[] arr)
    {
        string str = string.Join(",", arr.Select(x => string.Format("'{0}'", HttpUtility.JavaScriptStringEncode(x))).ToList());
        return "const yData = [" + str + "];\n";
    }

    public override string SetRestofOptions(PlotPropertiesBase plotPropertiesBase)
    {
        StringBuilder text = new StringBuilder();
        HeatMapProperties properties = (HeatMapProperties)plotPropertiesBase;
        // The aliases must come before the option object, because the axes and series read
        // xColumns, yColumns and data when that literal is evaluated; xData, yData and dataSet
        // must already be defined by then.
        text = AddVariables(text);
        text = BuildGraphOptions(text, properties);
        text = AssignOptions(text);
        return text.ToString();
    }

    private StringBuilder AddVariables(StringBuilder text)
    {
        text.Append("var xColumns = xData;\n");
        text.Append("var yColumns = yData;\n");
        text.Append("var data = dataSet;\n");
        return text;
    }

    public override StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        HeatMapProperties heatMapProps = (HeatMapProperties)plotPropertiesBase;

        // Labels stay empty except for decision trees, where x is named for actual and y for
        // predicted classes; how these combine with the property labels is decided by AxisOptions.
        string xLabel = string.Empty;
        string yLabel = string.Empty;
        if (heatMapProps.IsDecisionTree)
        {
            xLabel = "Actual Labels";
            yLabel = "Predicted Labels";
        }
        text.Append("option = {\n");

        text = this.AddtooltipOptionsHeatMap(text, plotPropertiesBase).Append(",\n");
        text = AddtitleOptions(text, plotPropertiesBase.Title, plotPropertiesBase.Subtitle).Append(",\n");
        text = this.AddGridOptionsHeatMap(text, plotPropertiesBase).Append(",\n");
        text = AddXAxisOptionsHeatMap(text, new AxisOptions(xLabel, false, false, plotPropertiesBase.XAxisLabel)).Append(",\n");
        text = AddYAxisOptionsHeatMap(text, new AxisOptions(yLabel, false, false, plotPropertiesBase.YAxisLabel)).Append(",\n");
        // The show flag is the lowercased C# bool text, so the visual map is hidden ('false') for
        // decision trees and shown ('true') otherwise.
        text = AddVisualMapOptionsHeatMap(text, heatMapProps.min, heatMapProps.max, (!heatMapProps.IsDecisionTree).ToString().ToLower(), heatMapProps.Precision).Append(",\n");
        text.Append("series:[\n");
        text = AddHeatMapSeries(text).Append(",\n");
        text.Append("    ]\n");
        text.Append("};\n");
        return text;
    }

    /// <summary>
    /// This version reads IsDecisionTree and Index from the properties, so it needs a non-null
    /// argument; the null default is only usable by overrides that ignore the argument.
    /// </summary>
    protected virtual StringBuilder AddtooltipOptionsHeatMap(StringBuilder text, PlotPropertiesBase plotPropertiesBase = null)
    {
        if (plotPropertiesBase.IsDecisionTree)
        {
            // For a confusion matrix the cell is named by comparing it with Index, the positive
            // class, taking value[0] as actual and value[1] as predicted: with Index 1, (1,1) is
            // True Positive, (0,0) True Negative, (0,1) False Positive and (1,0) False Negative.
            text.Append("tooltip: { \n" +
                 "    confine: 'true',\n" +
                 "    position: 'top',\n" +
                 "    formatter: function (params){\n" +
                 "       let arr = [params.value[0], params.value[1]];\n" +
                 "       if (arr[0] == arr[1])\n" +
                 "       {\n" +
                    $"          if (arr[1] == {plotPropertiesBase.Index})\n" +
                 "           {\n" +
                 "               val = 'True Positive'\n" +
                 "           }\n" +
                 "           else\n" +
                 "           {\n" +
                 "               val = 'True Negative'\n" +
                 "           }\n" +
                 "       }\n" +
                 "       else\n" +
                 "       {\n" +
                    $"          if (arr[1] == {plotPropertiesBase.Index})\n" +
                 "           {\n" +
                 "               val = 'False Positive'\n" +
                 "           }\n" +
                 "           else\n" +
                 "           {\n" +
                 "               val = 'False Negative'\n" +
                 "           }\n" +
                 "       }\n" +
                 "       return `${params.marker} ${ val} <br> ${params.value[2]}`;\n" +
                 "   }\n" +
                 "}");
            return text;
        }

        // The correlation tooltip looks up the labels in yData and xData by the cell's indices and
        // passes them through echarts.format.encodeHTML, so label text is shown literally rather
        // than read as markup.
        text.Append("tooltip: { \n" +
                    "    confine: 'true',\n" +
                    "    position: 'top',\n" +
                    "    formatter: function(params){\n" +
                    "       xAxis = params.value[0]\n" +
                    "       yAxis = params.value[1]\n" +
                    "       return `${params.marker} Correlation <br> ${echarts.format.encodeHTML(String(yData[yAxis]))} - ${echarts.format.encodeHTML(String(xData[xAxis]))}" +
                    "   <b> ${params.value[2]} </b>`\n" +
                    "    }\n" +
                    ",}");

        return text;
    }

    protected StringBuilder AddGridOptionsHeatMap(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        // Decision-tree and GLM plots get a centred grid 50% wide; everything else, including a
        // null argument, gets 80%. Height and top are the same in both cases.
        if (plotPropertiesBase != null)
        {
            if(plotPropertiesBase.IsDecisionTree || plotPropertiesBase.IsGLM)
            {
                text.Append("grid: { " +
                    "\n    height: '50%'" +
                    ",\n    left: 'center',\n    top: '10%',\n    width: '50%'\n");

                text.Append("}\n");

                return text;
            }
        }
        
        text.Append("grid: { " +
                    "\n    height: '50%'" +
                    ",\n    left: 'center',\n    top: '10%',\n    width: '80%'\n");

        text.Append("}\n");
        
       

        return text;
    }

    protected virtual StringBuilder AddXAxisOptionsHeatMap(StringBuilder text, AxisOptions options)
    {
        // hideOverlap drops x labels that would collide; the axis name is JavaScript-encoded
        // because it sits inside double quotes.
        text.Append("xAxis: { \n" +
                    "    type: 'category',\n" +
                    "    data: xColumns,\n" +
                    "    splitArea: {\n       show: true\n    },\n" +
                   $"   name: \"" + HttpUtility.JavaScriptStringEncode(options.Name) + "\",\n" +
                    "    nameLocation: 'middle',\n" +
                    "    nameGap: 50,\n" +
                    "    axisLabel: {\n" +
                    "        hideOverlap: true,\n" +
                    "    },\n" +
                    "    axisTick: {\n" +
                    "        alignWithLabel: true\n" +
                    "    }\n" +
                    "}");
        return text;
    }

    protected StringBuilder AddYAxisOptionsHeatMap(StringBuilder text, AxisOptions options)
    {
        // Tick labels go through FormatYAxisValues, which must be defined in the page script.
        text.Append("yAxis: { \n" +
                     "    type: 'category',\n" +
                     "    data: yColumns,\n" +
                     "    axisLabel: {\n" +
                     "        formatter: function(value, index){\n" +
                     "           return FormatYAxisValues(value);\n" +
                     "        }\n" +
                     "    },\n" +
                     "    splitArea: {\n       show: true\n" +
                     "    },\n" +
                    $"   name: \"" + HttpUtility.JavaScriptStringEncode(options.Name) + "\",\n" +
                     "    nameLocation: 'middle',\n" +
                     "    nameGap: 80,\n" +
                     "    axisTick: {\n" +
                     "        alignWithLabel: true\n" +
                     "    }\n" +
                     "}");


        return text;
    }

    /// <summary>
    /// show is written verbatim as a JavaScript literal, so callers pass 'true' or 'false'. The
    /// formatter blanks labels at exactly min and max and rounds others to two decimals, so 0.456
    /// becomes 0.46; adding Number.EPSILON lifts values such as 1.005, whose binary form falls just
    /// below the half, so they round up.
    /// </summary>
    protected StringBuilder AddVisualMapOptionsHeatMap(StringBuilder text, double min, double max, string show, int precision)
    {
        // min and max are written with the invariant culture so the emitted JavaScript stays valid
        // whatever the current culture is.
        text.Append("visualMap: { \n    min: " + min.ToString(CultureInfo.InvariantCulture) +
                    ",\n    max: " + max.ToString(CultureInfo.InvariantCulture) +
                    ",\n    calculable: true,\n    orient: 'horizontal',\n    left: 'center',\n" +
                    "    inRange: {\n" +
                    "       color: ['#96f2eb','#1c3ead']\n" +
                    "    },\n    bottom: '10%',\n" +
                    "    show: " + show + ",\n" +
                    "    precision: " + precision.ToString() + ",\n" +
                    $"    text: ['{max.ToString("0.00")}', '{min.ToString("0.00")}'],\n" +
                    "    formatter: function(value) {\n" +
                   $"        if (value == {min.ToString(CultureInfo.InvariantCulture)} || value == {max.ToString(CultureInfo.InvariantCulture)})\n" +
                    "            return '';\n" +
                    "        return Math.round((value + Number.EPSILON) * 100) / 100;\n" +
                    "    }\n" +
                    "}");

        return text;
    }

    private StringBuilder AddHeatMapSeries(StringBuilder text)
    {
        // Every cell shows its value as a size-10 label; the series reads the data alias created
        // in AddVariables.
        text.Append("{\n    name: 'correlation',\n" +
                    "    data: data,\n    type: 'heatmap',\n   " +
                    " label: {\n        show: true,\n" +
                    "        fontSize: '10'\n    },\n" +
                    "    emphasis: {\n        itemStyle: {\n" +
                    "            shadowBlur: 10,\n            shadowColor: 'rgba(0,0,0,0.5)'\n" +
                    "        }\n    }\n}");

        return text;
    }
}
