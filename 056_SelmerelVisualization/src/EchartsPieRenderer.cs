/*
 * Generates the JavaScript that sets up an ECharts pie chart, in solid, doughnut or nested
 * two-ring form, with drill-down through subcategories. The embedded records become the dataSet
 * array. SetRestofOptions then declares the mutable data and depth variables, builds the option
 * object and appends the click handler plus MoveBack and RollUp, choosing nested or single-series
 * variants by the runtime type of the properties. Drilling down swaps data for a record's
 * Subcategory array and increments depth, while MoveBack and Refresh rebuild the series from a
 * parent array. Each full option replacement is followed by PreserveOptions, which carries the
 * first series' label visibility over from the options captured before it.
 */
using System.Text;

namespace Selmerel.Visualization;

internal class EchartsPieRenderer : EchartsPlotRenderer
{
    /// <summary>
    /// Opens the array literal that the emitted records go into, and StopEmbedData closes it; the
    /// rest of the script reads this dataSet.
    /// </summary>
    public override string StartEmbedData() => "const dataSet = [";

    public override string StopEmbedData() => "];\n";

    /// <summary>
    /// The emitted Refresh returns to the top level: data points back at dataSet, RollUp rebuilds
    /// legend and series from it, and depth goes to 0. current_options is captured before RollUp
    /// replaces the option, so PreserveOptions can restore the label setting.
    /// </summary>
    protected override StringBuilder AddRefreshChart(StringBuilder text)
    {
        text.Append(
            "function Refresh(){\n" +
            "    let current_options = myChart.getOption();\n" +
            "    data = dataSet;\n" +
            "    RollUp(dataSet);\n" +
            "    depth = 0;\n" +
            "    PreserveOptions(current_options);\n" +
            "}\n");

        return text;
    }

    /// <summary>
    /// Flips the first series' label visibility and writes the new value into both the captured
    /// chart options and the option object. It then replaces the chart with option and calls
    /// PreserveOptions, so the label line follows the same value.
    /// </summary>
    protected override StringBuilder AddTogglePlotLabels(StringBuilder text)
    {
        text.Append(
            "function TogglePlotLabels(){\n" +
            "   let show = !myChart.getOption().series[0].label.show;" +
            "   let current_options = myChart.getOption();\n" +
            "   current_options.series[0].label.show = option.series[0].label.show = show;\n" +
            "   myChart.setOption(option, true);\n" +
            "   PreserveOptions(current_options);\n" +
            "}\n");

        return text;
    }

    /// <summary>
    /// Order matters in the emitted script: data and depth are declared before the option literal,
    /// which reads data for its legend and series, and the event handlers come after it. Properties
    /// that are not a PiePropertiesBase make the cast throw InvalidCastException.
    /// </summary>
    public override string SetRestofOptions(PlotPropertiesBase plotPropertiesBase)
    {
        var text = new StringBuilder();
        var pieProperties = (PiePropertiesBase)plotPropertiesBase;

        text = AddVariables(text);
        text = BuildGraphOptions(text, pieProperties);
        text = AssignOptions(text);

        // NestedPieProperties gets handlers that update both rings from Data0 and Data1, while
        // every other pie gets the single-series handlers that use Data.
        switch (pieProperties)
        {
            case NestedPieProperties:
                text = AssignClickEventPieNested(text);
                text = AssignBackEventPieNested(text, pieProperties);
                break;
            default:
                text = AssignClickEventPie(text);
                text = AssignBackEventPie(text, pieProperties);
                break;
        }

        return text.ToString();
    }

    /// <summary>
    /// depth counts drill-down levels and indexes dimensions for the labels; data holds the array
    /// currently shown and starts as the whole dataSet.
    /// </summary>
    private StringBuilder AddVariables(StringBuilder text)
    {
        text.Append("var depth = 0;\n");
        text.Append("var data = dataSet;\n");
        return text;
    }

    /// <summary>
    /// Builds the option literal in a fixed order: title, tooltip, legend, toolbox, an optional
    /// note graphic, then the series array. Each section is followed by a comma, including the last
    /// series entry before the closing bracket.
    /// </summary>
    public override StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        var plotProperties = (PiePropertiesBase)plotPropertiesBase;
        text.Append("option = {\n");
        text = AddtitleOptions(text, plotProperties.Title, plotProperties.Subtitle).Append(",\n");

        switch (plotProperties)
        {
            case NestedPieProperties:
                text = AddtooltipOptionsPieChartNested(text).Append(",\n");
                break;
            default:
                text = AddtooltipOptionsPieChart(text).Append(",\n");
                break;
        }

        text = AddlegendOptionsPieChart(text).Append(",\n");

        text = AddToolboxOptions(text, plotProperties).Append(",\n");

        // The note graphic is added only when Note holds some non-whitespace text, so an empty or
        // blank note leaves it out.
        if (!string.IsNullOrEmpty(plotProperties.Note) && !string.IsNullOrWhiteSpace(plotProperties.Note))
            text = AddNoteGraphic(text, plotProperties.Note, plotProperties.Title).Append(",\n");

        text.Append("series:[\n");
        switch (plotProperties)
        {
            case NestedPieProperties nestedPieProperties:
                text = AddPieSeriesNested(text, nestedPieProperties).Append(",\n");
                break;
            default:
                // Any non-nested properties are cast to PieProperties. Doughnut picks the
                // ring-shaped series and every other PieType picks the solid one.
                text = ((PieProperties)plotProperties).PieType == PieType.Doughnut ? 
                    AddPieSeriesDoughnut(text, (PieProperties)plotProperties).Append(",\n") : 
                    AddPieSeries(text, (PieProperties)plotProperties).Append(",\n");
                break;
        }

        text.Append("    ]\n");
        text.Append("};\n");

        return text;
    }

    /// <summary>
    /// In the emitted tooltip, the value goes through LimitNumericValues, and a slice name that
    /// parses as a number is shown through the same function. The heading uses dimensions[depth]
    /// for the current level. The percent suffix is added only when percent is above 0, so a
    /// zero-share slice shows no (0%).
    /// </summary>
    protected StringBuilder AddtooltipOptionsPieChart(StringBuilder text)
    {
        text.Append(
            "tooltip: { \n" +
            "    confine: 'true',\n" +
            "    trigger: 'item',\n" +
            "    formatter: function(params){\n" +
            "        let val = LimitNumericValues(params.data.value);\n" +
            "        let name = params.name;\n" +
            "        if(!isNaN(name)){\n" +
            "            name = parseFloat(name);\n" +
            "            name = LimitNumericValues(name);\n" +
            "        }\n" +
            "        let format = `${params.marker} ${dimensions[depth]} <br> ${name}: ${val}`;\n" +
            "        if (params.percent > 0) return format + ` (${params.percent}%)`;\n" +
            "        else return format;\n" +
            "    }\n" +
        "}");

        return text;
    }

    /// <summary>
    /// Nested form of the tooltip: it adds the series name, which is the inner or outer ring label,
    /// and always appends the percent, even when it is 0.
    /// </summary>
    protected StringBuilder AddtooltipOptionsPieChartNested(StringBuilder text)
    {
        text.Append(
            "tooltip: { \n" +
            "    confine: 'true',\n" +
            "    trigger: 'item',\n" +
            "    formatter: function(params){\n" +
            "        let val = LimitNumericValues (params.data.value);\n" +
            "        let name = params.name;\n" +
            "        if(!isNaN(name)){\n" +
            "           name = parseFloat(name);\n" +
            "           name = LimitNumericValues(name);\n" +
            "        }\n" +
            "        return `${params.seriesName} <br> ${params.marker} ${dimensions[depth]} <br> ${name}: ${val} (${params.percent}%)`;\n" +
            "    }\n" +
        "}");

        return text;
    }

    /// <summary>
    /// Legend names are shortened in steps that each start from the full name, so the last matching
    /// rule wins. For example, a 25-character name in a 1000-pixel-wide window first becomes 16
    /// characters plus '..', then the under-1200 rule cuts it to 8 characters plus '..'. Below 500
    /// pixels every name becomes its first character plus '..', even a one-character name. Legend
    /// entries come from each record's Category in data.
    /// </summary>
    protected virtual StringBuilder AddlegendOptionsPieChart(StringBuilder text)
    {
        text.Append(
            "legend: {\n" +
            "    orient: 'vertical',\n" +
            "    type: 'scroll',\n" +
            "    right: 10,\n" +
            "    top: 50,\n" +
            "    show: true,\n" +
            "    formatter: function(name){\n" +
            "      let newname = name;\n" +
            "        if (name.length > 20){\n" +
            "          newname = name.substring(0, 16).concat('..');\n" +
            "        }\n" +
            "        if (window.innerWidth < 1200 && name.length > 10){\n" +
            "          newname = name.substring(0, 8).concat('..');\n" +
            "        }\n" +
            "        if (window.innerWidth < 800 && name.length > 8){\n" +
            "          newname = name.substring(0, 5).concat('..');\n" +
            "        }\n" +
            "        if (window.innerWidth < 500){\n" +
            "          newname = name.substring(0, 1).concat('..');\n" +
            "        }\n" +
            "      return newname;\n" +
            "    },\n" +
            "    tooltip: {\n" +
            "      confine: 'true',\n" +
            "      show: true\n" +
            "    },\n" +
            "    data: data.map(dat => dat.Category)}");

        return text;
    }

    /// <summary>
    /// Draws a solid pie at 55% radius. Each record's Data becomes the slice value and its Category
    /// the slice name, matching the legend entries. label.show comes from ShowLabels, and
    /// TogglePlotLabels and PreserveOptions later flip and copy that setting.
    /// </summary>
    protected virtual StringBuilder AddPieSeries(StringBuilder text, PieProperties plotProperties)
    {
        var labelShow = plotProperties.ShowLabels ? "true" : "false";
        text.Append(
        $"{{\n" +
        $"    name: 'pie',\n" +
        $"    type: 'pie',\n" +
        $"    radius: '55%',\n" +
        $"    selectedMode: 'single',\n" +
        $"    data: data.map(function(dat) {{\n" +
        $"        return {{value: dat.Data, name: dat.Category}}\n" +
        $"    }}),\n" +
        $"    label: {{\n" +
        $"        show: {labelShow}\n" +
        $"    }},\n" +
        $"    animationThreshold: 100,\n" +
        $"    emphasis: {{\n" +
        $"        itemStyle: {{\n" +
        $"            shadowBlue: 10,\n" +
        $"            shadowOffsetX: 0,\n" +
        $"            shadowColor: 'rgba(0, 0, 0, 0.5)'\n" +
        $"        }}\n" +
        $"    }}\n" +
        $"}}");

        return text;
    }

    /// <summary>
    /// Same series as the solid pie, except that the radius pair ['40%', '60%'] leaves a hole in
    /// the middle.
    /// </summary>
    private StringBuilder AddPieSeriesDoughnut(StringBuilder text, PieProperties plotProperties)
    {
        var labelShow = plotProperties.ShowLabels ? "true" : "false";
        text.Append(
            $"{{\n" +
            $"    name: 'pie',\n" +
            $"    type: 'pie',\n" +
            $"    radius: ['40%', '60%'],\n" +
            $"    selectedMode: 'single',\n" +
            $"    data: data.map(function(dat) {{\n" +
            $"        return {{value: dat.Data, name: dat.Category}}\n" +
            $"    }}),\n" +
            $"    label: {{\n" +
            $"        show: {labelShow}\n" +
            $"    }},\n" +
            $"    animationThreshold: 100,\n" +
            $"    emphasis: {{\n" +
            $"        itemStyle: {{\n" +
            $"            shadowBlue: 10,\n" +
            $"            shadowOffsetX: 0,\n" +
            $"            shadowColor: 'rgba(0, 0, 0, 0.5)'\n" +
            $"        }}\n" +
            $"    }}\n" +
        $"}}");

        return text;
    }

    /// <summary>
    /// Emits two series: an inner pie from 0 to 40% fed by Data0 with labels always off, and an
    /// outer ring from 50% to 65% fed by Data1 whose labels follow ShowLabels. Each series takes
    /// its name from its ring label, which the nested tooltip shows.
    /// </summary>
    private StringBuilder AddPieSeriesNested(StringBuilder text, NestedPieProperties plotProperties)
    {
        var labelShow = plotProperties.ShowLabels ? "true" : "false";
        // Nightingale turns the outer ring into a rose chart sized by radius; any other outer type
        // writes an empty roseType.
        var roseType = plotProperties.OuterChartType == PieType.Nightingale ? "radius" : "";
        text.Append(
            $"{{\n" +
            $"    name: \"{plotProperties.InnerGraphLabel}\",\n" +
            $"    type: 'pie',\n" +
            $"    label: {{\n" +
            $"        show: false\n" +
            $"    }},\n" +
            $"    radius: [0, '40%'],\n" +
            $"    selectedMode: 'single',\n" +
            $"    data: data.map(function(dat) {{\n" +
            $"        return {{value: dat.Data0, name: dat.Category}}\n" +
            $"    }}),\n" +
            $"    animationThreshold: 100,\n" +
            $"    emphasis: {{\n" +
            $"        itemStyle: {{\n" +
            $"            shadowBlue: 10,\n" +
            $"            shadowOffsetX: 0,\n" +
            $"            shadowColor: 'rgba(0, 0, 0, 0.5)'\n" +
            $"        }}\n" +
            $"    }}\n" +
            $"}},\n");

        text.Append(
            $"{{\n" +
            $"    name: \"{plotProperties.OuterGraphLabel}\",\n" +
            $"    type: 'pie',\n" +
            $"    radius: ['50%', '65%'],\n" +
            $"    selectedMode: 'single',\n" +
            $"    data: data.map(function(dat) {{\n" +
            $"        return {{value: dat.Data1, name: dat.Category}}\n" +
            $"    }}),\n" +
            $"    label: {{\n" +
            $"        show: {labelShow}\n" +
            $"    }},\n" +
            $"    roseType: '{roseType}',\n" +
            $"    animationThreshold: 100,\n" +
            $"    emphasis: {{\n" +
            $"        itemStyle: {{\n" +
            $"            shadowBlue: 10,\n" +
            $"            shadowOffsetX: 0,\n" +
            $"            shadowColor: 'rgba(0, 0, 0, 0.5)'\n" +
            $"        }}\n" +
            $"    }}\n" +
        $"}}");
        return text;
    }

    /// <summary>
    /// The emitted click handler drills down. It takes the first record whose Category equals the
    /// clicked slice name, and only if that record has a non-empty Subcategory does it make that
    /// array the new data, store the clicked name on it as ParentName and rebuild the legend and
    /// series. Options are captured before setOption(option, true) replaces everything. depth rises
    /// last, so the first click at depth 0 sets the subtitle from dimensions[0] and leaves depth at
    /// 1.
    /// </summary>
    private StringBuilder AssignClickEventPie(StringBuilder text)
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
        "                option.legend.data = data.map(dat => dat.Category);\n" +
        "                option.series[0].data = data.map(function(dat) {" +
        "                    return {value: dat.Data, name: dat.Category}\n" +
        "                });\n" +
        "                option.title.subtext = `${dimensions[depth]} (${params.name})`;\n" +
        "                if (data.Parent !== null) {\n" +
        "                    option.toolbox.feature.myTool1.show = true;\n" +
        "                }\n" +
        "                else{\n" +
        "                    option.toolbox.feature.myTool1.show = false;" +
        "                }\n" +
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
    /// MoveBack goes up one level only when the first record has a non-null Parent. That Parent is
    /// evaluated as script text to get the parent array, RollUp redraws it, and depth then drops.
    /// RollUp runs while depth still holds the old value, hence depth-2: going back from depth 2 to
    /// the first sub-level shows dimensions[0], the same label the first click set. At the top
    /// level the back tool is hidden and the subtitle reverts to the configured Subtitle, written
    /// in as a string literal.
    /// </summary>
    private StringBuilder AssignBackEventPie(StringBuilder text, PlotPropertiesBase plotProperties)
    {
        text.Append(
        "function MoveBack(){\n" +
        "    if (data[0].Parent !== null) {\n" +
        "        data = eval(data[0].Parent);\n" +
        "        let current_options = myChart.getOption();\n" +
        "        RollUp(data);\n" +
        "        PreserveOptions(current_options);\n" +
        "        depth--;\n" +
        "    }\n" +
        "}\n" +
        "function RollUp(data){\n" +
        "        option.legend.data = data.map(dat => dat.Category);\n" +
        "        option.series[0].data = data.map(function(dat) {\n" +
        "            return {value: dat.Data, name: dat.Category}\n" +
        "        });\n" +
        "        if (data[0].Parent !== null) {\n" +
        "            option.toolbox.feature.myTool1.show = true;\n" +
        "            option.title.subtext = `${dimensions[depth-2]} (${data.ParentName})`;\n" +
        "        }\n" +
        "        else{\n" +
        "            option.toolbox.feature.myTool1.show = false;\n" +
        "            option.title.subtext = \"" + plotProperties.Subtitle + "\";\n" +
        "        }\n" +
        "        myChart.setOption(option, true);\n" +
        "}\n");

        return text;
    }

    /// <summary>
    /// Nested counterpart of the click handler, with the same drill-down except that both series
    /// are rebuilt: the inner from Data0 and the outer from Data1.
    /// </summary>
    private StringBuilder AssignClickEventPieNested(StringBuilder text)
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
        "                option.legend.data = data.map(dat => dat.Category);\n" +
        "                option.series[0].data = data.map(function(dat) {" +
        "                    return {value: dat.Data0, name: dat.Category}\n" +
        "                });\n" +
        "                option.series[1].data = data.map(function(dat) {" +
        "                    return {value: dat.Data1, name: dat.Category}\n" +
        "                });\n" +
        "                option.title.subtext = `${dimensions[depth]} (${params.name})`;\n" +
        "                if (data.Parent !== null) {\n" +
        "                    option.toolbox.feature.myTool1.show = true;\n" +
        "                }\n" +
        "                else{\n" +
        "                    option.toolbox.feature.myTool1.show = false;" +
        "                }\n" +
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
    /// Nested counterpart of MoveBack and RollUp, rebuilding both rings from Data0 and Data1 under
    /// the same depth-2 subtitle rule.
    /// </summary>
    private StringBuilder AssignBackEventPieNested(StringBuilder text, PlotPropertiesBase plotProperties)
    {
        text.Append(
        "function MoveBack(){\n" +
        "    if (data[0].Parent !== null) {\n" +
        "        data = eval(data[0].Parent);\n" +
        "        let current_options = myChart.getOption();\n" +
        "        RollUp(data);\n" +
        "        PreserveOptions(current_options);\n" +
        "        depth--;\n" +
        "    }\n" +
        "}\n" +
        "function RollUp(data){\n" +
        "        option.legend.data = data.map(dat => dat.Category);\n" +
        "        option.series[0].data = data.map(function(dat) {" +
        "            return {value: dat.Data0, name: dat.Category}\n" +
        "        });\n" +
        "        option.series[1].data = data.map(function(dat) {" +
        "            return {value: dat.Data1, name: dat.Category}\n" +
        "        });\n" +
        "        if (data[0].Parent !== null) {\n" +
        "            option.toolbox.feature.myTool1.show = true;\n" +
        "            option.title.subtext = `${dimensions[depth-2]} (${data.ParentName})`;\n" +
        "        }\n" +
        "        else{\n" +
        "            option.toolbox.feature.myTool1.show = false;\n" +
        "            option.title.subtext = \"" + plotProperties.Subtitle + "\";\n" +
        "        }\n" +
        "        myChart.setOption(option, true);\n" +
        "}\n");

        return text;
    }

    /// <summary>
    /// The emitted PreserveOptions merges, rather than replaces, a small option that sets the first
    /// series' label and label-line visibility from previously captured options. Callers capture
    /// those options before a full setOption(option, true), which resets labels to whatever option
    /// holds. Only series[0] is set here.
    /// </summary>
    protected override StringBuilder AddPreserveOptions(StringBuilder text)
    {
        text.Append(
            "function PreserveOptions(current_options){\n" +
            "   myChart.setOption({\n" +
            "       series: [{\n" +
            "           label: {\n" +
            "               show: current_options.series[0].label.show\n" +
            "           },\n" +
            "           labelLine: {\n" +
            "               show: current_options.series[0].label.show\n" +
            "           }\n" +
            "       }]\n" +
            "   });\n" +
            "};\n");

        return text;
    }

    /// <summary>
    /// The toolbox holds just the back feature from AddBackToolbox, placed 15 pixels from the left
    /// and 5 from the top. The drill-down and roll-up code shows or hides it through
    /// option.toolbox.feature.myTool1.
    /// </summary>
    private StringBuilder AddToolboxOptions(StringBuilder text, PlotPropertiesBase plotProperties)
    {
        text.Append(
            "toolbox: {\n" +
            "    show: true,\n" +
            "    feature: {\n");

        text = AddBackToolbox(text).Append(",\n");

        text.Append("    },\n    left: 15,\n    top: 5\n}\n");

        return text;
    }
}
