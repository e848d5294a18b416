/*
 * Generates the JavaScript for an ECharts box plot. The option is built from the title, tooltip,
 * data zoom, axes and two series, and SetRestofOptions assigns it to the chart. The tooltip piece
 * also sets dataset to the script's data variable. The box series reads dataset entry 1 and the
 * outlier scatter series reads entry 2, so data has to hold at least three datasets. The y-axis
 * name gap follows the window width, both when the option is built and later in the resize
 * handler.
 */
using System.Text;
using System.Text.Json;

namespace Selmerel.Visualization;

internal class EchartsBoxRenderer : EchartsPlotRenderer
{
    /// <summary>
    /// Refresh sets depth to 1 and then calls RollUp with dataSet, so the chart goes back to the
    /// embedded top-level data.
    /// </summary>
    protected override StringBuilder AddRefreshChart(StringBuilder text)
    {
        text.Append(
            "function Refresh(){\n" +
            "    let current_options = myChart.getOption();\n" +
            "    data = dataSet;\n" +
            "    depth = 1;\n" +
		    "    RollUp(dataSet);\n" +
            "    PreserveOptions(current_options);\n" +
		    "}\n");
        return text;
    }

    public override string SetRestofOptions(PlotPropertiesBase plotPropertiesBase)
    {
        var text = new StringBuilder();
        var plotProperties = (BoxProperties)plotPropertiesBase;
        text = BuildGraphOptions(text, plotProperties);
        text = AssignOptions(text);
        return text.ToString();
    }

    /// <summary>
    /// Each piece is followed by ",\n", and the trailing comma after series is still valid in a
    /// JavaScript object literal.
    /// </summary>
    public override StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        var plotProperties = (BoxProperties)plotPropertiesBase;
        text.Append("option = {\n");
        text = AddtitleOptions(text, plotProperties.Title, plotProperties.Subtitle).Append(",\n");
        text = AddTooltipOptions(text).Append(",\n");
        text = AddDataZoomOptionsHorizontal(text, new ZoomOptions(0, 100, plotProperties.EnableDataZoom, plotProperties.FilterZoom, false)).Append(",\n");
        text = AddXAxisOptions(text, plotPropertiesBase).Append(",\n");
        text = AddYAxisOptions(text, plotPropertiesBase).Append(",\n");
        text = AddSeriesOptions(text).Append(",\n");
        text.Append("};\n");
        return text;
    }

    /// <summary>
    /// The dataset entry is emitted here with the tooltip. Removing this method would also drop the
    /// chart's data.
    /// </summary>
    protected StringBuilder AddTooltipOptions(StringBuilder text)
    {
        text.Append(
            "  dataset: data,\n" +
            "  tooltip: {\n" +
            "      confine: 'true',\n" +
            "      trigger: 'item',\n" +
            "      axisPointer: {\n" +
            "          type: 'shadow'\n" +
            "      },\n" +
            "   formatter: function (params)\n" +
            "   {\n" +
            "       let val;\n" +
            "       if (params.seriesName == 'boxplot')\n" +
            "           val = params.value[5];\n" +
            "       else\n" +
            "           val = params.value[1];\n" +
            "       val = LimitNumericValues(val)\n" +
            "       return '<p>' + params.seriesName + '</br>' + params.marker + params.name + '&emsp;&emsp;<b>' + val + '</b>' + '</p>';\n" +
            "   }\n" +
            "}");
        return text;
    }

    protected StringBuilder AddGridOptions(StringBuilder text)
    {
        text.Append(
            "  grid: {\n" +
            "      left: '10%',\n" +
            "      right: '10%',\n" +
            "      bottom: '25%'\n" +
            "  }");
        return text;
    }

    protected StringBuilder AddXAxisOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        text.Append(
            "  xAxis: {\n" +
            "      type: 'category',\n" +
            "      boundaryGap: true,\n" +
            "     name : " + ToJsString(plotPropertiesBase.XAxisLabel) + ",\n" +
            "      nameGap: 30,\n" +
            "      nameLocation: 'middle',\n" +
            "      splitArea: {\n" +
            "\n" +
            "          show: false\n" +
            "      },\n" +
            "      splitLine: {\n" +
            "          show: false\n" +
            "      },\n" +
            "      axisLabel: {\n" +
            "          hideOverlap: true\n" +
            "      },\n" +
            "      axisTick: {\n" +
            "          alignWithLabel: true\n" +
            "      },\n" +
            "   }");
        return text;
    }

    protected StringBuilder AddYAxisOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        text.Append(
            "yAxis: {\n" +
            "   type: 'value',\n" +
            "   splitArea:\n" +
            "   {\n" +
            "       show: true\n" +
            "   },\n" +
            "  name: " + ToJsString(plotPropertiesBase.YAxisLabel) + ",\n" +
            "   nameLocation: 'middle',\n" +
            "   nameGap: window.innerWidth > 1400 ? 78 : 58,\n" +
            "   axisLabel:{\n" +
            "       formatter: function(value,index){\n" +
            "          value = LimitNumericValues(value);\n" +
            "          value = FormatYAxisValues(value);\n" +
            "          return value;\n" +
            "       }\n" +
            "   },\n" +
            "}");
        return text;
    }

    /// <summary>
    /// datasetIndex ties each series to an entry of the dataset array. Reordering the datasets
    /// would change what each series draws.
    /// </summary>
    protected StringBuilder AddSeriesOptions(StringBuilder text)
    {
        text.Append(
            "series: [\n" +
            "{\n" +
            "    name: 'boxplot',\n" +
            "    type: 'boxplot',\n" +
            "    datasetIndex: 1\n" +
            "},\n" +
            "{\n" +
            "    name: 'outlier',\n" +
            "    type: 'scatter',\n" +
            "    datasetIndex: 2\n" +
            "}\n" +
            "]\n");

        return text;
    }

    /// <summary>
    /// Resizes the chart and reapplies the y-axis name gap: 78 pixels above 1400 pixels of window
    /// width, otherwise 58.
    /// </summary>
    protected override StringBuilder AddChartResize(StringBuilder text)
    {
        text.Append(
            @"$(window).resize(function() {
    if(myChart != null && myChart != undefined) {
        myChart.resize();
        var namegap = window.innerWidth > 1400 ? 78 : 58;
        myChart.setOption({yAxis: {nameGap: namegap}});
    }
});");
        return text;
    }

    private static string ToJsString(string value) =>
        JsonSerializer.Serialize(value ?? string.Empty);
}
