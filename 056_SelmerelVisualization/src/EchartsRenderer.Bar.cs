/*
 * Generates the JavaScript for an ECharts bar or stacked-bar chart that can drill down through
 * nested category data. StartEmbedData and StopEmbedData wrap the embedded records in a constant
 * dataSet array. SetRestofOptions then emits the script-level variables, the option object, the
 * click and back handlers, and the helper for the category-axis name. At run time the script keeps
 * the level currently shown in the mutable data and depth variables. Click handlers move down one
 * level, and MoveBack or Refresh move back up through RollUp. PreserveOptions puts back user
 * toggles that a full setOption(option, true) would otherwise clear.
 */
using System.Text;
using System.Text.Json;

namespace Selmerel.Visualization;

internal class EchartsBarRenderer : EchartsPlotRenderer
{
    /// <summary>
    /// The embedded records go between this opening and StopEmbedData, so the chart always has an
    /// untouched top-level copy in dataSet to return to.
    /// </summary>
    public override string StartEmbedData() => 
        "const dataSet = [";

    public override string StopEmbedData() => 
        "];\n";

    /// <summary>
    /// Refresh sets depth to 1 before calling RollUp because RollUp decrements depth at its end.
    /// For example, depth becomes 1, then RollUp(dataSet) names the axis after dimensions[0] and
    /// leaves depth at 0, the top level.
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

    /// <summary>
    /// The order of calls matters. The variables and generateSeries must be emitted before the
    /// option object that uses them, and the event handlers are added only after the options are
    /// assigned to the chart.
    /// </summary>
    public override string SetRestofOptions(PlotPropertiesBase plotPropertiesBase)
    {
        var text = new StringBuilder();
        var plotProperties = (BarProperties)plotPropertiesBase;
        text = AddVariables(text, plotProperties);

        // Only stacked charts need generateSeries, which builds one series per subcategory. A
        // plain bar chart writes its single series inline.
        if (plotProperties is StackedBarProperties stackedBarProperties)
        {
            text = AddGenerateSeries(text, stackedBarProperties.Tiled);
        }

        text = BuildGraphOptions(text, plotProperties);
        text = AssignOptions(text);
        text = AssignZoomLimitEvent(text);
        // Each branch emits its own MoveBack and RollUp. Exactly one pair is defined per script,
        // and it matches the series layout.
        if (plotProperties is StackedBarProperties)
        {
            text = AssignClickEventBarStack(text);
            text = AssignBackEventBarStack(text, plotProperties);
        }
        else
        {
            text = AssignClickEventBar(text);
            text = AssignBackEventBar(text, plotProperties);
        }
        text = AddGetCategoricalAxisName(text);
        return text.ToString();
    }

    /// <summary>
    /// Emits the script-level state read by the handlers. depth starts at 0 and data starts as the
    /// top-level records.
    /// </summary>
    private StringBuilder AddVariables(StringBuilder text, BarProperties plotProperties)
    {
        var axisLabel = GetCategoricalAxisLabel(plotProperties);
        text.Append("var depth = 0;\n");
        // For AutoML graphs, slice copies dataSet before the ascending sort by Data, so dataSet
        // keeps its embedded order.
        text.Append("var data = " + (plotProperties.IsGraphForAutoML ? "dataSet.slice().sort((a, b) => a.Data - b.Data);" : "dataSet") + ";\n");
        text.Append($"const horizontalBars = {plotProperties.HorizontalBars.ToString().ToLower()};\n");
        text.Append($"var showLabels = {plotProperties.ShowLabelsInside.ToString().ToLower()};\n");
        text.Append($"const labelDegree = {plotProperties.LabelRotation};\n");
		// The label is passed through ToJsString, so quotes or backslashes in it cannot end the
		// JavaScript string early. A null label becomes an empty string, which
		// getCategoricalAxisName then replaces with the dimension name.
		text.Append($"const xAxisLabel = {ToJsString(axisLabel)};");
        return text;
    }

    /// <summary>
    /// The categorical axis is x for vertical bars and y for horizontal bars, so the matching user
    /// label is chosen.
    /// </summary>
    private string GetCategoricalAxisLabel(BarProperties plotProperties)
    {
        if (!plotProperties.HorizontalBars) 
           return plotProperties.XAxisLabel;
        
        return plotProperties.YAxisLabel;
    }

    /// <summary>
    /// Builds the option literal one piece at a time. Every piece except series is followed by
    /// ",\n" so the object stays well formed.
    /// </summary>
    public override StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        var plotProperties = (BarProperties)plotPropertiesBase;
        text.Append("option = {\n");
        text = AddtitleOptions(text,plotProperties.Title, plotProperties.Subtitle).Append(",\n");
        var numericAxisLabel = GetNumericAxisLabel(plotProperties);
        // Stacked tooltips show two dimension levels. AutoML tooltips show the numeric-axis label,
        // and the other charts use the plain bar tooltip.
        if (plotProperties is StackedBarProperties stackedBarProperties)
        {
            text = AddtooltipOptionsBarStacked(text).Append(",\n");
        }
        else if (plotProperties.IsGraphForAutoML == true)
        {
            text = AddAutoMLTooltip(text, numericAxisLabel).Append(",\n");
        }
        else
        {
            text = AddtooltipOptionsBar(text, plotProperties).Append(",\n");
        }
        text = AddToolboxOptions(text, plotProperties).Append(",\n");
        // The note graphic is added only when the note has some non-whitespace text.
        if (!string.IsNullOrEmpty(plotProperties.Note) && !string.IsNullOrWhiteSpace(plotProperties.Note))
        {
            text = AddNoteGraphic(text, plotProperties.Note, plotProperties.Title).Append(",\n");
        }
		// For vertical bars the categories go on x and the numeric values on y. For horizontal
		// bars the two are swapped and the horizontal data zoom is used.
		if (plotProperties.HorizontalBars == false)
        {
			text = AddlegendOptionsWithVerticalScroll(text).Append(",\n");
            text = AddXAxisOptionsBar(text).Append(",\n");
            text = AddYAxisOptionsBaseWithFormat(text, new AxisOptions(numericAxisLabel, false, plotProperties.IsInverted, "")).Append(",\n");
            text = AddDataZoomOptionsBar(text, new ZoomOptions(plotProperties.EnableDataZoom, false)).Append(",\n");
        }
        else
        {
            text = AddlegendOptionsWithVerticalScroll(text).Append(",\n");
            text = AddXAxisOptionsBaseWithFormat(text, new AxisOptions(numericAxisLabel, false, plotProperties.IsInverted, "")).Append(",\n");
            text = AddYAxisOptionsBar(text, plotProperties).Append(",\n");
            text = AddDataZoomOptionsBarHorizontal(text, new ZoomOptions(plotProperties.EnableDataZoom, false)).Append(",\n");
            // For analytics charts the visual map colours bars by value range. This is only
            // emitted in the horizontal layout.
            if (plotProperties.IsGraphForAnalytics) text = AddVisualMapOptions(text).Append(",\n");
        }

        // generateSeries() is emitted as a call, so the series are computed from data when the
        // browser evaluates the option.
        if (plotPropertiesBase is StackedBarProperties)
        {
            text.Append("series: generateSeries()");
        }
        else
        {
            text.Append("series:[\n");
            text = AddBarSeriesWithBackground(text);
            text.Append("]\n");
        }

        text.Append("};\n");
        return text;
    }

    /// <summary>
    /// For model comparisons the metric name is used as it is. Otherwise the user's label for the
    /// numeric axis is used, and if that is empty a default is built from the aggregate.
    /// </summary>
    static string GetNumericAxisLabel(BarProperties plotProperties)
    {
        var stackBarProperties = plotProperties as StackedBarProperties;
        if (stackBarProperties != null && stackBarProperties.IsModelComparison)
        {
            return stackBarProperties.comparisonMetric;
        }

        // For example, AggregateType Sum with DataFieldName "Price" gives "Sum (Price)". Frequency
        // gives just "Frequency" because it has no value field.
        var defaultLabel = plotProperties.AggregateType == AggregateType.Frequency ? 
            plotProperties.AggregateType.ToString() : $"{plotProperties.AggregateType} ({plotProperties.DataFieldName})";
        var axisLabel = !plotProperties.HorizontalBars
            ? plotProperties.YAxisLabel
            : plotProperties.XAxisLabel;

        return !string.IsNullOrEmpty(axisLabel) ? axisLabel : defaultLabel;
    }

    /// <summary>
    /// The tooltip shows the bar's category and its value after LimitNumericValues. The current
    /// dimension name is prefixed unless the chart is for analytics.
    /// </summary>
    protected StringBuilder AddtooltipOptionsBar(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        text.Append(
            "tooltip: {\n" +
            "    confine: 'true',\n" +
            "    formatter: function(params){\n" +
            "       let val = LimitNumericValues(params.data);\n" +
            "       return `${params.marker} " + (!plotPropertiesBase.IsGraphForAnalytics? "${dimensions[depth]} <br>": "") + "${params.name}: ${val}`;\n" +
            "    }\n" +
            "}"
            );
        return text;
    }

    /// <summary>
    /// The tooltip shows the axis dimension at depth and the series dimension at depth + 1. This is
    /// because the stacked view shows two levels at once.
    /// </summary>
    protected StringBuilder AddtooltipOptionsBarStacked(StringBuilder text)
    {
        text.Append(
            "tooltip: {\n" +
            "    confine: 'true',\n" +
            "    formatter: function(params){\n" +
            "       let val = LimitNumericValues(params.data);\n" +
            "       return `${dimensions[depth]} <br> ${params.marker} ${dimensions[depth + 1]} (${params.seriesName}) <br> ${params.name}: ${val}`;\n" +
            "    }\n" +
            "}"
        );
        return text;
    }

    /// <summary>
    /// The doubled braces are escapes for the C# interpolated string. The label becomes a JSON
    /// string inside ${...}, so the JS template literal evaluates it as a string expression. For
    /// example, the label Accuracy is written as ${"Accuracy"}.
    /// </summary>
    StringBuilder AddAutoMLTooltip(StringBuilder text, string label)
    {
        text.Append(@$"tooltip: {{
    confine: 'true',
    formatter: function(params){{
       let val = LimitNumericValues(params.data);
       return `${{params.marker}} ${{params.name}} <br> ${{{ToJsString(label)}}}: ${{val}}`;
    }}
}}");
        return text;
    }

    /// <summary>
    /// The category labels are read from the current data when the option is built. Drill-down
    /// later replaces them directly on option.xAxis.data.
    /// </summary>
    StringBuilder AddXAxisOptionsBar(StringBuilder text)
    {
        text.Append(
            "xAxis: {\n" +
            "    type: 'category',\n" +
            "    data: data.map(dat => dat.Category),\n" +
            "    name: getCategoricalAxisName(0),\n" +
            "    nameLocation: 'middle',\n" +
            "    nameGap: 27,\n" +
            "    axisLabel: {\n" +
            "        hideOverlap: true,\n" +
            "    },\n" +
            "    axisTick: {\n" +
            "        alignWithLabel: true\n" +
            "    },\n" +
            "}");
        return text;
    }

    /// <summary>
    /// An explicit YAxisLabel wins. Without one, the axis is named after the top-level dimension
    /// through getCategoricalAxisName(0).
    /// </summary>
    StringBuilder AddYAxisOptionsBar(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        text.Append(
            "yAxis: {\n" +
            "    type: 'category',\n" +
            "    data: data.map(dat => dat.Category),\n" +
            "    axisLabel: {\n" +
            "        formatter: function(value, index){\n" +
            "           return FormatYAxisValues(value);\n" +
            "        }\n" +
            "    },\n" +
            "    name: " + (!string.IsNullOrEmpty(plotPropertiesBase.YAxisLabel) ?  ToJsString(plotPropertiesBase.YAxisLabel) + ",\n" : "getCategoricalAxisName(0),\n") +
            "    nameLocation: 'middle',\n" +
            "    nameGap: window.innerWidth > 1400 ? 78 : 58,\n" +
            "    axisTick: {\n" +
            "        alignWithLabel: true\n" +
            "    },\n" +
            "}");
        return text;
    }

    /// <summary>
    /// xAxisLabel holds the user's label for the categorical axis. When it is empty, the axis takes
    /// the name of dimension d, so each drill level shows its own dimension.
    /// </summary>
    protected StringBuilder AddGetCategoricalAxisName(StringBuilder text)
    {
        text.Append(
            "function getCategoricalAxisName(d){\n" +
            "    return xAxisLabel === '' ? dimensions[d] : xAxisLabel;\n" +
        "}\n");

        return text;
    }
    /// <summary>
    /// Takes a snapshot taken before setOption(option, true) and reapplies the zoom visibility, the
    /// inside-zoom disabled state, the axis names and the label visibility from it. It then resets
    /// both zoom ranges in option to the full 0–100 for the next rebuild.
    /// </summary>
    protected override StringBuilder AddPreserveOptions(StringBuilder text)
    {
        text.Append(
            "function PreserveOptions(current_options){\n" +
            "   lastXLabel = lastXLabel == '' ? '' : option.xAxis.name\n" +
            "   lastYLabel = lastYLabel == '' ? '' : option.yAxis.name;\n" +
            "   myChart.setOption({\n" +
            "       dataZoom: [{\n" +
            "           show: current_options.dataZoom[0].show\n" +
            "       },{\n" +
            "           disabled: current_options.dataZoom[1].disabled\n" +
            "       }],\n" +
            "       xAxis:{\n" +
            "           name: lastXLabel\n" +
            "       },\n" +
            "       yAxis:{\n" +
            "           name: lastYLabel\n" +
            "       },\n" +
            "       series: [{\n" +
            "           label: {\n" +
            "               show: current_options.series[0].label.show\n" +
            "           }\n" +
            "       }]\n" +
            "   });\n" +
            "   option.dataZoom[0].start = 0;\n" +
            "   option.dataZoom[0].end = 100;\n" +
            "   option.dataZoom[1].start = 0;\n" +
            "   option.dataZoom[1].end = 100;\n" +
            "};\n");
        return text;
    }

    /// <summary>
    /// This is the single series for plain bars, built from the Data field of each current record.
    /// </summary>
    StringBuilder AddBarSeriesWithBackground(StringBuilder text)
    {
        text.Append(@"{
    data: data.map(dat => dat.Data),
    type: 'bar',
    showBackground: false,
    backgroundStyle: {
        color: 'rgba(220, 220, 220, 0.8)'
    },
    barMaxWidth: 150,
    large: true,
    largeThreshold: 400,
    label: {
        show: showLabels,
        rotate: labelDegree,
        formatter: function(d) {
           return Math.round((d.data + Number.EPSILON) * 100) / 100;
        }
    }}");
        return text;
    }

    /// <summary>
    /// Clicking a bar drills into its subcategories. Bars with no subcategories do nothing.
    /// </summary>
    StringBuilder AssignClickEventBar(StringBuilder text)
    {
        text.Append(
            "if (option && typeof option === \"object\") {\n" +
            "    myChart.on('click', params => {\n" +
            "        if (params.componentType === 'series') {\n" +
            "            let data1 = data.filter(dat => dat.Category === params.name)[0];\n" +
            "            if (data1.Subcategory.length != 0) {\n" +
            "                let current_options = myChart.getOption();\n" +
            "                data = data1.Subcategory;\n" +
            "                data.ParentName = params.name;\n" +
            "                if (horizontalBars)\n" +
            "                  option.yAxis.data = data.map(dat => dat.Category);\n" +
            "                else\n" +
            "                  option.xAxis.data = data.map(dat => dat.Category);\n" +
            "                option.series[0].data = data.map(dat => dat.Data)\n" +
            "                option.title.subtext = `${dimensions[depth]} (${params.name})`;\n" +
            "                if (data.Parent !== null) {\n" +
            "                    option.toolbox.feature.myTool1.show = true;\n" +
            "                }\n" +
            "                else{\n" +
            "                    option.toolbox.feature.myTool1.show = false;" +
            "                }\n" +
            "                if (horizontalBars)\n" +
            "                   option.yAxis.name = getCategoricalAxisName(depth + 1);\n" +
            "                else" +
            "                   option.xAxis.name = getCategoricalAxisName(depth + 1);\n" +
            "                myChart.setOption(option, true);\n" +
            "                PreserveOptions(current_options);\n" +
            "                depth++;\n" +
            "            }\n" +
            "        }\n" +
            "    });\n" +
            "}\n");
        return text;
    }

    /// <summary>
    /// MoveBack goes up one level only when the current records have a Parent. At the top level it
    /// does nothing.
    /// </summary>
    StringBuilder AssignBackEventBar(StringBuilder text, PlotPropertiesBase plotProperties)
    {
        text.Append(
            "function MoveBack(){\n" +
            "    if (data[0].Parent !== null) {\n" +
            "        data = eval(data[0].Parent);\n" +
            "        let current_options = myChart.getOption();\n" +
            "        RollUp(data);\n" +
            "        PreserveOptions(current_options);\n" +
            "    }\n" +
            "}\n" +
            "function RollUp(data){\n" +
            "    if (horizontalBars)\n" +
            "      option.yAxis.data = data.map(dat => dat.Category);\n" +
            "    else\n" +
            "      option.xAxis.data = data.map(dat => dat.Category);\n" +
            "    option.series[0].data = data.map(dat => dat.Data);\n" +
            "    if (data[0].Parent !== null) {\n" +
            "        option.toolbox.feature.myTool1.show = true;\n" +
            "        option.title.subtext = `${dimensions[depth-2]} (${data.ParentName})`;\n" +
            "    }\n" +
            "    else{\n" +
            "        option.toolbox.feature.myTool1.show = false;\n" +
            "        option.title.subtext = " + ToJsString(plotProperties.Subtitle) + ";\n" +
            "    }\n" +
            "    if (horizontalBars)\n" +
            "       option.yAxis.name = getCategoricalAxisName(depth - 1);\n" +
            "    else\n" +
            "       option.xAxis.name = getCategoricalAxisName(depth - 1);\n" +
            "    myChart.setOption(option, true);\n" +
            "    depth--;\n" +
            "}\n");
        return text;
    }

    /// <summary>
    /// The toolbox contains only the back button feature, placed at the top left.
    /// </summary>
    StringBuilder AddToolboxOptions(StringBuilder text, PlotPropertiesBase plotProperties)
    {
        text.Append("toolbox: {\n    show: true,\n    feature: {\n");
        text = AddBackToolbox(text).Append(",\n");
        text.Append("    },\n    left: 15,\n    top: 5\n}\n");
        return text;
    }

    /// <summary>
    /// Returns one series per subcategory name, aligned by position with the current top-level
    /// records. It reads the global data, so callers must set data before calling it.
    /// </summary>
    StringBuilder AddGenerateSeries(StringBuilder text, bool tiled)
    {
        // With tiled true, each series gets its own data array as its stack value instead of the
        // shared name 'stack' that piles every series into one column.
        string stackKey = tiled ? "series[key]" : "'stack'";
        text.Append(
            @"var generateSeries = function(){
    let series = {};
    let i = 1;
    data.forEach(element => {
        element.Subcategory.forEach(element1 => {
            if (series[element1.Category] === undefined)
            {
                series[element1.Category] = new Array(i - 1).fill(null);
            }
            series[element1.Category].push(element1.Data);
        });
        Object.keys(series).forEach(key =>{
            if (series[key].length != i){
                series[key].push(null);
            }
        });
        i++;
    });
    return Object.keys(series).map(key => {
            {
                return {
                    data: series[key],
                    type: 'bar',
                    stack: " + stackKey + @",
                    barGap: 0,
                    name: key,
                    label:{
                        show: showLabels,
                        rotate: labelDegree,
                    },
                    showBackground: false,
                    backgroundStyle: {
                        color: 'rgba(220, 220, 220, 0.8)'
                    },
                    barMaxWidth: 150,
                    large: true,
                    largeThreshold: 400,
                }
            }
        });
};
");
        return text;
    }

    /// <summary>
    /// Drills only if at least one subcategory of the clicked bar has its own subcategories. The
    /// stacked view needs that next level to build its series.
    /// </summary>
    StringBuilder AssignClickEventBarStack(StringBuilder text)
    {
        text.Append(
            "if (option && typeof option === \"object\") {\n" +
            "    myChart.on('click', params => {\n" +
            "        if (params.componentType === 'series') {\n" +
            "            let data1 = data.filter(dat => dat.Category === params.name)[0];\n" +
            "            let empty_subcats = data1.Subcategory.every(d => d.Subcategory.length === 0);\n" +
            "            if (!empty_subcats) {\n" +
            "                let current_options = myChart.getOption();\n" +
            "                data = data1.Subcategory;\n" +
            "                data.ParentName = params.name;\n" +
            "                if (horizontalBars)\n" +
            "                  option.yAxis.data = data.map(dat => dat.Category);\n" +
            "                else\n" +
            "                  option.xAxis.data = data.map(dat => dat.Category);\n" +
            "                option.series = generateSeries();\n" +
            "                option.title.subtext = `${dimensions[depth]} (${params.name})`;\n" +
            "                if (data.Parent !== null) {\n" +
            "                    option.toolbox.feature.myTool1.show = true;\n" +
            "                }\n" +
            "                else{\n" +
            "                    option.toolbox.feature.myTool1.show = false;\n" +
            "                }\n" +
            "                if (horizontalBars)\n" +
            "                   option.yAxis.name = getCategoricalAxisName(depth + 1);\n" +
            "                else\n" +
            "                   option.xAxis.name = getCategoricalAxisName(depth + 1);\n" +
            "                myChart.setOption(option, true);\n" +
            "                PreserveOptions(current_options);\n" +
            "                depth++;\n" +
            "            }\n" +
			"        }\n" +
            "    });\n" +
            "}\n");
        return text;
    }

    /// <summary>
    /// The same as the plain-bar back logic, except that the series are rebuilt with
    /// generateSeries.
    /// </summary>
    StringBuilder AssignBackEventBarStack(StringBuilder text, PlotPropertiesBase plotProperties)
    {
        text.Append(
            "function MoveBack(){\n" +
            "    if (data[0].Parent !== null) {\n" +
            "        data = eval(data[0].Parent);\n" +
            "        let current_options = myChart.getOption();\n" +
            "        RollUp(data);\n" +
            "        PreserveOptions(current_options);\n" +
            "    }\n" +
            "}\n" +
            "function RollUp(data){\n" +
            "        if (horizontalBars)\n" +
            "          option.yAxis.data = data.map(dat => dat.Category);\n" +
            "        else\n" +
            "          option.xAxis.data = data.map(dat => dat.Category);\n" +
            "        option.series = generateSeries();\n" +
            "        if (data[0].Parent !== null) {\n" +
            "            option.toolbox.feature.myTool1.show = true;\n" +
            "            option.title.subtext = `${dimensions[depth-2]} (${data.ParentName})`;\n" +
            "        }\n" +
            "        else{\n" +
            "            option.toolbox.feature.myTool1.show = false;\n" +
            "            option.title.subtext = " + ToJsString(plotProperties.Subtitle) + ";\n" +
            "        }\n" +
            "        if (horizontalBars)\n" +
            "           option.yAxis.name = getCategoricalAxisName(depth - 1);\n" +
            "        else\n" +
            "           option.xAxis.name = getCategoricalAxisName(depth - 1);\n" +
            "        myChart.setOption(option, true);\n" +
            "        depth--;\n" +
            "}\n");
        return text;
    }

    /// <summary>
    /// Resizes the chart with the window and reapplies the y-axis name gap, using the same
    /// 1400-pixel breakpoint as the axis options.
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

    /// <summary>
    /// Colours bars by the value in dimension 0: green from 0 to 1, orange from 1 to 5, and red
    /// from 5 up.
    /// </summary>
    protected StringBuilder AddVisualMapOptions(StringBuilder text)
    {
        text.Append(@"visualMap: {
type: 'piecewise',
splitNumber: 3,
pieces: [
    { min: 0, max: 1, color: 'green'},
    { min: 1, max: 5, color: 'orange'},
    { min: 5, color: 'red'}
],
orient: 'horizontal',
left: 'center',
dimension: 0,
top: 30,
}");
        return text;
    }

    /// <summary>
    /// A JSON string literal is also a valid JavaScript string literal, with its quotes and escapes
    /// included. Null is written as an empty string.
    /// </summary>
    private static string ToJsString(string value) =>
        JsonSerializer.Serialize(value ?? string.Empty);
}
