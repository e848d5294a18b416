/*
 * Renders a confusion-matrix heat map with a vertical timeline slider, where each timeline step
 * shows a different matrix. BuildGraphOptions emits an ECharts timeline option whose baseOption
 * holds the shared tooltip, axes, grid and a hidden visual map, with an empty options list and
 * empty timeline data. AddSlider then appends script that walks the page's datas array, adding
 * each entry as a timeline step and dataSet[n] as that step's heatmap series, and finally calls
 * myChart.setOption. dataSet must therefore have an entry for every entry of datas.
 */
using System.Globalization;
using System.Text;
using System.Web;

namespace Selmerel.Visualization;

internal class EchartsHeatMapRendererWithSlider : EchartsHeatMapRenderer
{
    public override StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        HeatMapProperties heatMapProp = (HeatMapProperties)plotPropertiesBase;

        text.Append("option = {\n");
        text.Append("baseOption:{\n");

        // AddTimeline ends its own text with a comma, so no separator is appended here.
        text = AddTimeline(text);
        // Called without properties; the override in this class does not read them.
        text = AddtooltipOptionsHeatMap(text).Append(",\n");
        text = AddtitleOptions(text, plotPropertiesBase.Title, plotPropertiesBase.Subtitle).Append(",\n");
        text = this.AddGridOptionsHeatMap(text, plotPropertiesBase).Append(",\n");
        // Here the axis label goes in the first AxisOptions argument and the fourth is empty, the
        // reverse of how the base renderer fills them.
        text = AddXAxisOptionsHeatMap(text, new AxisOptions(plotPropertiesBase.XAxisLabel , false, false, "")).Append(",\n");
        text = AddYAxisOptionsHeatMap(text, new AxisOptions(plotPropertiesBase.YAxisLabel, false, false, "")).Append(",\n");
        // The three-argument overload gives a visual map that still drives cell colours but is not
        // shown and has no labels or formatter.
        text = AddVisualMapOptionsHeatMap(text, heatMapProp.min, heatMapProp.max).Append(",\n");
        // options starts empty and is filled by the loop AddSlider emits, which is why the option
        // literal must be closed before that loop.
        text.Append("},\n options: []");
        text.Append("};\n");

        text = AddSlider(text);
       
        return text;
    }

    protected override StringBuilder AddXAxisOptionsHeatMap(StringBuilder text, AxisOptions options)
    {
        // Same as the base axis but without axisLabel.hideOverlap, so every category label is
        // drawn.
        text.Append("xAxis: { \n" +
                    "    type: 'category',\n" +
                    "    data: xColumns,\n" +
                    "    splitArea: {\n       show: true\n    },\n" +
                    $"   name: \"" + HttpUtility.JavaScriptStringEncode(options.Name) + "\",\n" +
                    "    nameLocation: 'middle',\n" +
                    "    nameGap: 50,\n" +
                    "    axisTick: {\n" +
                    "        alignWithLabel: true\n" +
                    "    }\n" +
                    "}");

        return text;
    }

    /// <summary>
    /// lastXLabel starts as the full name and each call flips it between '' and that name: the
    /// first call hides the axis name, the second shows it again.
    /// </summary>
    protected override StringBuilder AddToggleXAxisLabels(StringBuilder text)
    {
        // Reads the name from baseOption, and the toggle restores from there too, since option.xAxis
        // does not exist on a timeline option.
        text.Append("var lastXLabel = option.baseOption.xAxis.name;\n" +
                    "function ToggleXAxisLabels(){\n" +
                    "  lastXLabel = lastXLabel == '' ? option.baseOption.xAxis.name : '';\n" +
                    "  myChart.setOption({\n" +
                    "      xAxis: {\n" +
                    "          name: lastXLabel\n" +
                    "      }\n" +
                    "  });\n" +
                    "}\n");
        return text;
    }

    protected override StringBuilder AddToggleYAxisLabels(StringBuilder text)
    {
        // Mirrors the x toggle for the y axis name.
        text.Append("var lastYLabel = option.baseOption.yAxis.name;\n" +
                    "function ToggleYAxisLabels(){\n" +
                    "  lastYLabel = lastYLabel == '' ? option.baseOption.yAxis.name : '';\n" +
                    "  myChart.setOption({\n" +
                    "      yAxis: {\n" +
                    "          name: lastYLabel\n" +
                    "      }\n" +
                    "  });\n" +
                    "}\n");
        return text;
    }

    protected StringBuilder AddVisualMapOptionsHeatMap(StringBuilder text, double min, double max)
    {
        text.Append("visualMap: { \n    min: " + min.ToString(CultureInfo.InvariantCulture) +
                    ",\n    max: " + max.ToString(CultureInfo.InvariantCulture) + ",\n    calculable: true,\n" +
                    "    orient: 'vertical',\n    left: '20%',\n    bottom: '50%',\n    show: false,\n" +
                    "    inRange: {\n" +
                       "       color: ['#96f2eb','#1c3ead']\n" +
                    "    },\n" +
                    "}");

        return text;
    }

    //Basic Timeline Options
    private StringBuilder AddTimeline(StringBuilder text)
    {
        // Timeline data starts empty and gets one entry per step from AddSlider; currentIndex 4
        // makes the fifth step the one shown first. The play controls are hidden, so steps change
        // only through the timeline itself.
        text.Append("\n" +
                    "    timeline: { \n" +
                    "       axisType: 'category',\n" +
                    "       top: '14%',\n" +
                    "       currentIndex: 4,\n" +
                    "       orient: 'vertical',\n" +
                    "       right: '18%', \n" +
                    "       width: '-8%' ,\n" +
                    "       height: '40%',\n" +
                    "       symbol: 'none',\n" +
                    "       data: [], \n" +
                    "       controlStyle: {\n" +
                    "           show: false, \n" +
                    "       },\n" +
                    "       checkpointStyle: {\n" +
                    "           color: '#96f2eb',\n" +
                    "           borderColor: '#1c3ead', \n" +
                    "           symbol: 'arrow', \n" +
                    "           symbolSize: '6', \n" +
                    "       },\n" +
                    "       lineStyle: {\n" +
                    "           color: '#1c3ead',\n" +
                    "           width: 1,\n" +
                    "       }\n" +
                    "   },\n");

        return text;
    }

    //Add the Slider
    private StringBuilder AddSlider(StringBuilder text)
    {
        // Each step repeats the base heat map's series settings and differs only in its data,
        // dataSet[n]; setOption runs once after the loop so the chart receives every step at once.
        text.Append("\n" +
                    "for (var n = 0; n < datas.length; n++) { \n" +
                    "   option.baseOption.timeline.data.push(datas[n]);\n" +
                    "   option.options.push({\n" +
                    "       series:[ \n" +
                    "       {\n" +
                    "           name: 'correlation',\n" +
                    "           data: dataSet[n],\n" +
                    "           type: 'heatmap',\n" +
                    "           label: {\n" +
                    "               show: true,\n" +
                    "               fontSize: '10'\n" +
                    "           },\n" +
                    "           emphasis: {\n" +
                    "               itemStyle: {\n" +
                    "                   shadowBlur: 10,\n" +
                    "                   shadowColor: 'rgba(0,0,0,0.5)'\n" +
                    "               }\n" +
                    "           }\n" +
                    "       }," +
                    "       ]\n" +
                    "   });\n" +
                    "}\n" +
                    "myChart.setOption(option);\n");
        return text;
    }

    protected override StringBuilder AddtooltipOptionsHeatMap(StringBuilder text, PlotPropertiesBase plotPropertiesBase = null)
    {
        // Ignores the properties and assumes two classes coded 0 and 1, with value[0] the actual
        // and value[1] the predicted class: (1,1) True Positive, (1,0) False Negative, (0,1) False
        // Positive, (0,0) True Negative.
        text.Append("tooltip: { \n" +
                    "    confine: 'true',\n" +
                    "    position: 'top',\n" +
                    "    formatter: function (params){\n" +
                    "       let arr = [params.value[0], params.value[1]];\n" +
                    "       if (arr[0] == 1 && arr[1] == 1)\n" +
                    "       {\n" +
                    "           val = 'True Positive'\n" +
                    "       }\n" +
                    "       else if (arr[0] == 1 && arr[1] == 0)\n" +
                    "       {\n" +
                    "           val = 'False Negative'\n" +
                    "       }\n" +
                    "       else if (arr[0] == 0 && arr[1] == 1)\n" +
                    "       {\n" +
                    "           val = 'False Positive'\n" +
                    "       }\n" +
                    "       else if (arr[0] == 0 && arr[1] == 0)\n" +
                    "       {\n" +
                    "           val = 'True Negative'\n" +
                    "       }\n" +
                    "       return `${params.marker} ${ val} <br> ${params.value[2]}`;\n" +
                    "       },\n" +
                    "   }");

        return text;
    }
}
