/*
 * Generates the JavaScript and HTML text for an ECharts bar chart that drills down through nested
 * categories. SetRestofOptions is the entry point. It emits script-level variables, then the
 * generateSeries helper for stacked bars, then the option literal from BuildGraphOptions and the
 * base class's option assignment. After those come the click and MoveBack/RollUp handlers and the
 * axis-name helper. The generated script keeps its state in two variables: data, the level
 * currently shown, and depth, how many levels down it is. The drill and back handlers update both
 * together. Stacked and plain bars differ in how series are built and in when a click may drill.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;


namespace Selmerel.Visualization
{
    /// <summary>
    /// Bar-specific overrides of the ECharts renderer; the value of num is appended to generated
    /// names such as myChart and Refresh, so each emitted script refers to its own chart object.
    /// </summary>
    internal class EchartsBarRendererDataPrep : EchartsPlotRendererDataPrep
    {
        public override string StartEmbedData()
        {
            // Opens the dataSet array literal that StopEmbedData closes. AddVariables points the
            // mutable data variable at it, so drilling down reassigns data while dataSet keeps the
            // top level.
            return "const dataSet = [";
        }

        public override string StopEmbedData()
        {
            return "];\n";
        }

        protected override StringBuilder AddRefreshChart(StringBuilder text)
        {
            // Refresh resets the first dataZoom window to the full 0–100 percent range; passing
            // true to setOption replaces the chart's options instead of merging them.
            text.Append("function Refresh" + num + "(){\n" +
                        "    let current_options = myChart" + num + ".getOption();" +
                        "    current_options.dataZoom[0].start = 0;\n" +
                        "    current_options.dataZoom[0].end = 100;\n" +
                        "    myChart" + num + ".setOption(current_options, true);\n" +
                        "}\n");
            return text;
        }
        public override string SetRestofOptions(PlotPropertiesBase plotPropertiesBase)
        {
            StringBuilder text = new StringBuilder();
            // The cast throws InvalidCastException for any other properties type;
            // StackedBarProperties is accepted as a BarProperties subtype, as the is checks below
            // rely on.
            BarProperties plotProperties = (BarProperties)plotPropertiesBase;

            // Order matters here. The variables must exist before the option literal reads data,
            // showLabels and labelDegree. generateSeries is a function expression, so it must be
            // assigned before the literal calls it.
            text = AddVariables(text, plotProperties);

            if (plotProperties is StackedBarProperties)
            {
                text = AddGenerateSeries(text);
            }

            text = BuildGraphOptions(text, plotProperties);

            text = AssignOptions(text);

            // If the plot is a stacked bar plot
            if (plotProperties is StackedBarProperties)
            {
                // Stacked charts get the stacked click drill-down handler; plain bars get their
                // own handler and MoveBack/RollUp functions below.
                text = AssignClickEventBarStack(text);

                text = AssignBackEventBarStack(text, plotProperties);
            }
            else
            {
                text = AssignClickEventBar(text);

                text = AssignBackEventBar(text, plotProperties);
            }

            text = AssignResetZoomEvent(text, new ZoomOptions(0, 100));

            // getCategoricalAxisName is emitted last yet is called inside the option literal; that
            // works because a function declaration is hoisted within the same script.
            text = AddGetCategoricalAxisName(text);

            return text.ToString();
        }

        private StringBuilder AddVariables(StringBuilder text, BarProperties plotProperties)
        {
            // The categorical axis is Y for horizontal bars and X otherwise, so the generated
            // xAxisLabel and showXAxisLabel always describe the category axis, whichever way it is
            // drawn.
            string categoricalAxisLabel = GetCategoricalAxisLabel(plotProperties);
            bool showCategoricalAxisLabel = plotProperties.HorizontalBars ? plotProperties.ShowYAxisLabel : plotProperties.ShowXAxisLabel;

            text.Append("var depth = 0;\n");
            text.Append("var data = dataSet;\n");
            // C# prints booleans as True/False, so ToLower turns them into JavaScript literals.
            text.Append($"const horizontalBars = {plotProperties.HorizontalBars.ToString().ToLower()};\n");
            text.Append($"var showLabels = {plotProperties.ShowLabelsInside.ToString().ToLower()};\n");
            text.Append($"const labelDegree = {plotProperties.LabelRotation};\n");
            // The label is JavaScript-escaped inside double quotes. A null label becomes an empty
            // string, which getCategoricalAxisName reads as "use the dimension name".
            text.Append($"const xAxisLabel = \"{JavaScriptEncoder.Default.Encode(categoricalAxisLabel ?? string.Empty)}\";\n");
            text.Append($"const showXAxisLabel = {showCategoricalAxisLabel.ToString().ToLower()};\n");

            return text;
        }

        private string GetCategoricalAxisLabel(BarProperties plotProperties)
        {
            return plotProperties.HorizontalBars ? plotProperties.YAxisLabel : plotProperties.XAxisLabel;
        }

        protected override StringBuilder AddUniqueContainerDiv(StringBuilder text, string containerid, int columns = 0)
        {
            // Emits the host div the chart draws into, with the given id, a 300 px minimum height
            // and a 400 px minimum width.
            text.Append("<div id=\""+containerid+"\" style=\"height:130%;" +
                        " border-style: solid;" +
                        " border-width: 5px;" +
                        " border-color: #F4F7F9;" +
                        " min-height: 300px;" +
                        " min-width: 400px;" +
                        " background-color: white;\"></div>\n");

            return text;
        }

        public override StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
        {
            // Writes the JavaScript option object. Each section is followed by a comma and the
            // series entry comes last, so the closing brace can follow it directly.
            BarProperties barProperties = (BarProperties)plotPropertiesBase;

            // Initialise chart object
            text.Append("option = {\n");

            // Add title options
            AddtitleOptions(text, "Data Distribution", barProperties.Subtitle).Append(",\n");

            // Add tooltip options
            if (barProperties is StackedBarProperties)
                AddtooltipOptionsBarStacked(text).Append(",\n");
            else AddtooltipOptionsBar(text).Append(",\n");

            // Add note
            if (!string.IsNullOrEmpty(barProperties.Note) && !string.IsNullOrWhiteSpace(barProperties.Note))
            {
                AddNoteGraphic(text, barProperties.Note, barProperties.Title).Append(",\n");
            }

            // Picks the value-axis label once; the branch below decides whether it lands on x or
            // y.
            string numericAxisLabel = GetNumericAxisLabel(barProperties);

            // Add options for x axis and value/numeric axis separately based on axis orientation
            if (!barProperties.HorizontalBars)
            {
                // Add legend options
                AddlegendOptionsWithVerticalScroll(text).Append(",\n");
                AddXAxisOptionsBar(text).Append(",\n");
                AddYAxisOptionsBaseWithFormat(text, new AxisOptions(numericAxisLabel, false, barProperties.IsInverted, "")).Append(",\n");
                AddDataZoomOptionsBar(text, new ZoomOptions(barProperties.EnableDataZoom, false)).Append(",\n");
            }
            else
            {
                // Add legend options
                AddlegendOptionsWithVerticalScroll(text).Append(",\n");
                AddXAxisOptionsBaseWithFormat(text, new AxisOptions(numericAxisLabel, false, barProperties.IsInverted, "")).Append(",\n");
                AddYAxisOptionsBar(text).Append(",\n");
                AddDataZoomOptionsBarHorizontal(text, new ZoomOptions(barProperties.EnableDataZoom, false)).Append(",\n");
            }

            // For stacked charts, generateSeries() runs when the literal is evaluated, building
            // one series per subcategory from the current data.
            if (barProperties is StackedBarProperties)
            {
                text.Append("series: generateSeries()");
            }
            else
            {
                // Plain bars get a single series written inline.
                text.Append("series:[\n");
                // Add single series
                AddBarSeriesWithBackground(text);

                text.Append("]\n");
            }

            text.Append("};\n");

            return text;
        }

        private StringBuilder AddToolboxOptionsDataPrep(StringBuilder text, BarProperties plotProperties)
        {
            // Toolbox with a hidden Back tool, myTool1, that calls MoveBack; the click handlers
            // and RollUp set myTool1.show. magicType lets the viewer switch between line and bar,
            // and restore returns the chart to its initial options.
            text.Append("toolbox: {\n"+
                        "   show: true,\n"+
                        "   top: 20,\n"+
                        "   right: 5,\n"+
                        "   feature: {\n"+
                        "       magicType: { show: true, type:['line','bar'], title: { line: 'Line', bar: 'Bar'},},\n"+
                        "       myTool1:{\n"+
                        "           show: false,\n"+
                        "           title: 'Back',\n"+
                            "           icon: 'path://M11.739,13.962c-0.087,0.086-0.199,0.131-0.312,0.131c-0.112,0-0.226-0.045-0.312-0.131l-3.738-3.736c-0.173-0.173-0.173-0.454,0-0.626l3.559-3.562c0.173-0.175,0.454-0.173,0.626,0c0.173,0.172,0.173,0.451,0,0.624l-3.248,3.25l3.425,3.426C11.911,13.511,11.911,13.789,11.739,13.962 M18.406,10c0,4.644-3.763,8.406-8.406,8.406S1.594,14.644,1.594,10S5.356,1.594,10,1.594S18.406,5.356,18.406,10 M17.521,10c0-4.148-3.373-7.521-7.521-7.521c-4.148,0-7.521,3.374-7.521,7.521c0,4.148,3.374,7.521,7.521,7.521C14.147,17.521,17.521,14.148,17.521,10',\n"+
                        "           onclick: function(){\n"+
                        "               MoveBack();\n"+
                        "           }\n"+
                        "       },\n"+
                        "       dataZoom:{\n"+
                        "           yAxisIndex: false,\n"+
                        "           title: { zoom: 'Zoom in', back: 'Zoom out'}\n"+
                        "       },\n"+
                        "       restore: { show: true, title: 'Refresh'},\n"+
                        "   },\n"+
                        "}");

            return text;
        }

        private static string GetNumericAxisLabel(BarProperties plotProperties)
        {
            // The default label is just the aggregate name for Frequency, otherwise the aggregate
            // name followed by the field in brackets; e.g. an aggregate T over field Price gives
            // "T (Price)".
            var defaultNumericAxisLabel = plotProperties.AggregateType == AggregateType.Frequency
                ? plotProperties.AggregateType.ToString()
                : $"{plotProperties.AggregateType} ({plotProperties.DataFieldName})";

            // The numeric axis is X for horizontal bars and Y otherwise. A non-empty user label on
            // that axis takes precedence over the default.
            var numericAxisLabel = plotProperties.HorizontalBars ? 
                plotProperties.XAxisLabel : 
                plotProperties.YAxisLabel;

            if (!string.IsNullOrEmpty(numericAxisLabel))
            {
                return numericAxisLabel;
            }

            return defaultNumericAxisLabel;
        }

        // Specific to bar plots, uniform fixed tooltip format
        protected StringBuilder AddtooltipOptionsBar(StringBuilder text)
        {
            // Rounds the value to two decimals; Number.EPSILON is added so values stored just
            // below a half still round up. E.g. 3.14159 shows as 3.14.
            text.Append("tooltip: {\n" +
                        "    confine: 'true',\n" +
                        "    formatter: function(params){\n" +
                        "        let val = Math.round((params.data + Number.EPSILON) * 100) / 100;\n" +
                        "        return `${params.marker} ${params.name}: ${val}`;\n" +
                        "    }\n" +
                        "}");

            return text;
        }
        protected StringBuilder AddtooltipOptionsBarStacked(StringBuilder text)
        {
            // The stacked tooltip shows three things: the current level's dimension, then the next
            // dimension with the series (subcategory) name, then the category with its rounded
            // value. dimensions is indexed by depth, so the tooltip follows drill-down.
            text.Append("tooltip: {\n" +
                "    confine: 'true',\n" +
                "    formatter: function(params){\n" +
                "         let val = Math.round((params.data + Number.EPSILON) * 100) / 100;\n" +
                "        return `${dimensions[depth]} <br> ${params.marker} ${dimensions[depth + 1]} (${params.seriesName}) <br> ${params.name}: ${val}`;\n" +
                "    }\n" +
                "}");
            return text;
        }

        private StringBuilder AddXAxisOptionsBar(StringBuilder text)
        {
            // Category labels come from the current data. Names of 15 or more characters are cut
            // to their first 10 plus '..'; a 14-character name is kept whole. The axis name starts
            // at drill depth 0.
            text.Append("xAxis: {\n    type: 'category',\n    data: data.map(dat => dat.Category),\n" +
                        "    name: getCategoricalAxisName(0),\n" +
                        "    nameLocation: 'middle',\n" +
                "    nameTextStyle: {\n" +
                "       fontWeight: 'bold'\n" +
                "    },\n" +
                        "    nameGap: 27,\n" +
                        "    axisLabel: {\n" +
                        "        formatter: function(name){\n" +
                        "           let val = name;\n" +
                        "           if (name.length >= 15){\n" +
                        "               val = name.substring(0, 10).concat('..');\n" +
                        "           }\n" +
                        "           return val;\n" +
                        "        }\n" +
                        "    }\n" +
                        "}");

            return text;
        }
        private StringBuilder AddYAxisOptionsBar(StringBuilder text)
        {
            // For horizontal bars each later test overrides the earlier ones, so narrower windows
            // give shorter labels. E.g. at 1300 px an 11-character name first becomes 8 characters
            // plus '..', then 5 plus '..'. Below 800 px every label becomes one character plus
            // '..'.
            text.Append("yAxis: {\n    type: 'category',\n    data: data.map(dat => dat.Category),\n" +
                "    axisLabel: {\n" +
                "        formatter: function(value, index){\n" +
                "           let val = value;\n" +
                "           if (value.length >= 10){\n" +
                "               val = value.substring(0, 8).concat('..');\n" +
                "           }\n" +
                "           if (window.innerWidth < 1400 && value.length >= 8){\n" +
                "               val = value.substring(0, 5).concat('..');\n" +
                "           }\n" +
                "           if (window.innerWidth < 1200 && value.length > 5){\n" +
                "               val = value.substring(0, 3).concat('..');\n" +
                "           }\n" +
                "           if (window.innerWidth < 800){\n" +
                "               val = value.substring(0, 1).concat('..');\n" +
                "           }\n" +
                "           return val;\n" +
                "        }\n" +
                "    },\n" +
                "    name: getCategoricalAxisName(0),\n" +
                "    nameLocation: 'middle',\n" +
                "    nameGap: 40\n" +
                "}");

            return text;
        }

        protected StringBuilder AddGetCategoricalAxisName(StringBuilder text)
        {
            // Returns '' when the category-axis label is hidden. Otherwise it returns the user
            // label or, if none was given, dimensions[d], the name for drill depth d.
            text.Append("function getCategoricalAxisName(d){\n" +
                        "    if (!showXAxisLabel) return '';\n" +
                        "    return xAxisLabel === '' ? dimensions[d] : xAxisLabel;\n" +
                        "}\n");
            return text;
        }

        protected override StringBuilder AddPreserveOptions(StringBuilder text)
        {
            // Called after setOption(option, true) has replaced everything. It reapplies state
            // captured beforehand: the first zoom's visibility, the second zoom's disabled flag
            // and the first series' label visibility. It also resets the zoom windows stored in
            // option to 0–100, so the next full replace starts unzoomed.
            text.Append("function PreserveOptions(current_options){\n" +
                    "   lastXLabel = lastXLabel == '' ? '' : option.xAxis.name\n" +
                    "   lastYLabel = lastYLabel == '' ? '' : option.yAxis.name;\n" +
                    "   myChart" + num + ".setOption({\n" +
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

        private StringBuilder AddBarSeriesWithBackground(StringBuilder text)
        {
            // Single series of the current data's Data values. Labels follow showLabels and
            // labelDegree, and ECharts large mode applies above 400 bars.
            text.Append("{\n" +
                        "    data: data.map(dat => dat.Data),\n" +
                        "    type: 'bar',\n" +
                        "    showBackground: false,\n" +
                        "    backgroundStyle: {\n" +
                        "        color: 'rgba(220, 220, 220, 0.8)'\n" +
                        "    },\n" +
                        "    color: '#3895D3',\n" +
                        "    barMaxWidth: '50px',\n" +
                        "    large: true,\n" +
                        "    largeThreshold: 400,\n" +
                        "    label: {\n" +
                        "        show: showLabels,\n" +
                        "        rotate: labelDegree,\n" +
                        "        color: '#FFFFFF'" +
                        "    }" +
                        "}");

            return text;
        }

        private StringBuilder AssignClickEventBar(StringBuilder text)
        {
            // Plain drill-down: a click finds the first data item whose Category equals the
            // clicked name and, if it has subcategories, makes them the current level. Options are
            // captured before setOption(option, true) replaces them, then PreserveOptions
            // reapplies them. The axis name uses depth + 1 before depth++, so it names the level
            // being entered. E.g. from depth 0 the axis shows dimensions[1] and the subtitle reads
            // dimensions[0] with the clicked name.
            text.Append("if (option && typeof option === \"object\") {\n" +
                        "    myChart" + num + ".on('click', params => {\n" +
                        "        if (params.componentType === 'series') {\n" +
                        "            let data1 = data.filter(dat => dat.Category === params.name)[0];\n" +
                        "            if (data1.Subcategory.length != 0) {\n" +
                        "                let current_options = myChart" + num + ".getOption();\n" +
                        "                data = data1.Subcategory;\n" +
                        "                data.ParentName = params.name;\n" +
                        "                if (horizontalBars)\n                  option.yAxis.data = data.map(dat => dat.Category);\n                else\n                  option.xAxis.data = data.map(dat => dat.Category);\n" +
                        "                option.series[0].data = data.map(dat => dat.Data)\n" +
                        "                option.title.subtext = `${dimensions[depth]} (${params.name})`;\n" +
                        "                if (data.Parent !== null) {\n                    option.toolbox.feature.myTool1.show = true;\n                }\n" +
                        "                else{\n                    option.toolbox.feature.myTool1.show = false;" +
                        "                }\n                if (horizontalBars)\n                   option.yAxis.name = getCategoricalAxisName(depth + 1);\n                else" +
                        "                   option.xAxis.name = getCategoricalAxisName(depth + 1);\n                myChart" + num + ".setOption(option, true);\n" +
                        "                PreserveOptions(current_options);\n" +
                        "                depth++;\n" +
                        "            }\n" +
                        "        }\n" +
                        "    });\n" +
                        "}\n");

            return text;
        }

        private StringBuilder AssignBackEventBar(StringBuilder text, PlotPropertiesBase plotProperties)
        {
            // MoveBack only acts when the current level records a Parent; that value is evaluated
            // to obtain the parent array, which RollUp redraws. While still nested, the subtitle
            // pairs dimensions[depth - 2] with the ParentName saved when that level was entered;
            // from depth 2 it shows dimensions[0]. At the top level it restores the encoded
            // original subtitle. The axis name uses depth - 1 before depth--, so it names the
            // level returned to.
            text.Append("function MoveBack(){\n" +
                "    if (data[0].Parent !== null) {\n" +
                "        data = eval(data[0].Parent);\n" +
                "        let current_options = myChart" + num + ".getOption();\n" +
                "        RollUp(data);\n" +
                "        PreserveOptions(current_options);\n" +
                "    }\n" +
                "}\n" +
                "function RollUp(data){\n    if (horizontalBars)\n      option.yAxis.data = data.map(dat => dat.Category);\n    else\n" +
                "      option.xAxis.data = data.map(dat => dat.Category);\n" +
                        "    option.series[0].data = data.map(dat => dat.Data);\n" +
                        "    if (data[0].Parent !== null) {\n" +
                        "        option.toolbox.feature.myTool1.show = true;\n" +
                        "        option.title.subtext = `${dimensions[depth-2]} (${data.ParentName})`;\n" +
                        "    }\n" +
                        "    else{\n" +
                        "        option.toolbox.feature.myTool1.show = false;\n" +
                        "        option.title.subtext = \"" + JavaScriptEncoder.Default.Encode(plotProperties.Subtitle ?? string.Empty) +"\";\n" +
                        "    }\n" +
                "    if (horizontalBars)\n" +
                "       option.yAxis.name = getCategoricalAxisName(depth - 1);\n" +
                "    else\n" +
                "       option.xAxis.name = getCategoricalAxisName(depth - 1);\n" +
                        "    myChart" + num + ".setOption(option, true);\n" +
                        "    depth--;\n" +
                        "}\n");

            return text;
        }

        private StringBuilder AddToolboxOptions(StringBuilder text, PlotPropertiesBase plotProperties)
        {
            // Alternative toolbox: the Back tool is always present, and the reset-zoom tool is
            // added only when data zoom is enabled.
            text.Append("toolbox: {\n    show: true,\n    feature: {\n");

            AddBackToolbox(text).Append(",\n");


            text = plotProperties.EnableDataZoom ? AddResetZoomToolbox(text).Append(",\n") : text;

            text.Append("    },\n    left: 15,\n    top: 5\n}\n");

            return text;
        }

        private StringBuilder AddGenerateSeries(StringBuilder text)
        {
            // Builds one stacked series per subcategory name across all current categories,
            // aligned by position. i is the 1-based category index. A name first seen at category
            // i gets i - 1 leading nulls, and after each category every array shorter than i gets
            // a null. E.g. A{x:1,y:2}, B{y:3,z:4} gives x [1,null], y [2,3], z [null,4].
            text.Append("var generateSeries = function(){\n" +
                "    let series = {};\n" +
                "    let i = 1;\n" +
                "    data.forEach(element => {\n" +
                "        element.Subcategory.forEach(element1 => {\n" +
                "            if (series[element1.Category] === undefined)\n" +
                "            {\n" +
                "                series[element1.Category] = new Array(i - 1).fill(null);\n" +
                "            }\n" +
                "            series[element1.Category].push(element1.Data);\n" +
                "        });\n" +
                "        Object.keys(series).forEach(key =>{\n" +
                "            if (series[key].length != i){\n" +
                "                series[key].push(null);\n" +
                "            }\n" +
                "        });\n" +
                "        i++;\n" +
                "    });\n" +
                "    return Object.keys(series).map(key => {\n" +
                "            {\n" +
                "                return {\n" +
                "                    data: series[key],\n" +
                "                    type: 'bar',\n" +
                "                    stack: 'stack',\n" +
                "                    name: key,\n" +
                "                    label:{\n" +
                "                        show: showLabels,\n" +
                "                        rotate: labelDegree,\n" +
                "                    },\n" +
                "                    showBackground: false,\n" +
                "                    backgroundStyle: {\n" +
                "                        color: 'rgba(220, 220, 220, 0.8)'\n" +
                "                    },\n" +
                "                    barMaxWidth: 150,\n" +
                "                    large: true,\n" +
                "                    largeThreshold: 400,\n" +
                "                }\n" +
                "            }\n" +
                "        });\n" +
                        "};\n");

            return text;
        }

        private StringBuilder AssignClickEventBarStack(StringBuilder text)
        {
            // Stacked drill-down: the clicked category's children become the new level only if at
            // least one child has subcategories of its own, since generateSeries stacks the next
            // level from those grandchildren. An empty child list also counts as empty, so the
            // click then does nothing. Capture, replace, PreserveOptions and the depth handling
            // match the plain bar handler.
            text.Append("if (option && typeof option === \"object\") {\n" +
                        "    myChart" + num + ".on('click', params => {\n" +
                        "        if (params.componentType === 'series') {\n" +
                        "            let data1 = data.filter(dat => dat.Category === params.name)[0];\n" +
                        "            let empty_subcats = data1.Subcategory.every(d => d.Subcategory.length === 0);\n" +
                        "            if (!empty_subcats) {\n" +
                        "                let current_options = myChart" + num + ".getOption();\n" +
                        "                data = data1.Subcategory;\n" +
                        "                data.ParentName = params.name;\n" +
                        "                if (horizontalBars)\n                  option.yAxis.data = data.map(dat => dat.Category);\n                else\n                  option.xAxis.data = data.map(dat => dat.Category);\n" +
                        "                option.series = generateSeries();\n" +
                        "                option.title.subtext = `${dimensions[depth]} (${params.name})`;\n" +
                        "                if (data.Parent !== null) {\n" +
                        "                    option.toolbox.feature.myTool1.show = true;\n" +
                        "                }\n" +
                        "                else{\n                    option.toolbox.feature.myTool1.show = false;\n                }\n" +
                        "                if (horizontalBars)\n                   option.yAxis.name = getCategoricalAxisName(depth + 1);\n" +
                        "                else\n" +
                        "                   option.xAxis.name = getCategoricalAxisName(depth + 1);\n" +
                        "                myChart" + num + ".setOption(option, true);\n" +
                        "                PreserveOptions(current_options);\n" +
                        "                depth++;\n" +
                        "            }\n" +
                        "        }\n" +
                        "    });\n" +
                        "}\n");

            return text;
        }

        private StringBuilder AssignBackEventBarStack(StringBuilder text, PlotPropertiesBase plotProperties)
        {
            // Works like the plain MoveBack/RollUp, except that RollUp regenerates the stacked
            // series from the restored level instead of setting one series' data.
            text.Append("function MoveBack(){\n" +
                "    if (data[0].Parent !== null) {\n" +
                "        data = eval(data[0].Parent);\n" +
                "        let current_options = myChart" + num + ".getOption();\n" +
                "        RollUp(data);\n" +
                "        PreserveOptions(current_options);\n" +
                "    }\n" +
                "}\n" +
                        "function RollUp(data){\n" +
                        "        if (horizontalBars)\n          option.yAxis.data = data.map(dat => dat.Category);\n        else\n          option.xAxis.data = data.map(dat => dat.Category);\n" +
                        "        option.series = generateSeries();\n" +
                        "        if (data[0].Parent !== null) {\n" +
                        "            option.toolbox.feature.myTool1.show = true;\n" +
                        "            option.title.subtext = `${dimensions[depth-2]} (${data.ParentName})`;\n" +
                        "        }\n" +
                        "        else{\n" +
                        "            option.toolbox.feature.myTool1.show = false;\n" +
                        "            option.title.subtext = \""+JavaScriptEncoder.Default.Encode(plotProperties.Subtitle ?? string.Empty)+"\";\n" +
                        "        }\n" +
                "        if (horizontalBars)\n" +
                "           option.yAxis.name = getCategoricalAxisName(depth - 1);\n" +
                "        else\n" +
                "           option.xAxis.name = getCategoricalAxisName(depth - 1);\n" +
                        "        myChart" + num + ".setOption(option, true);\n" +
                        "        depth--;\n" +
                        "}\n");

            return text;
        }

        protected override StringBuilder AddChartResize(StringBuilder text, PlotPropertiesBase plotProperties)
        {
            // Uses jQuery's window resize event to resize the chart, then sets the y-axis name gap
            // to 78 when the window is wider than 1400 px and to 58 otherwise.
            text.Append("$(window).resize(function() {\n" +
                        "    if(myChart" + num + " != null && myChart" + num + " != undefined) {\n" +
                        "        myChart" + num + ".resize();\n" +
                "        var namegap = window.innerWidth > 1400 ? 78 : 58;\n" +
                "        myChart"+num+".setOption({yAxis: {nameGap: namegap}});\n" +
                        "    }\n" +
                        "});\n");

            return text;
        }
    }
}
