/*
 * Generates the JavaScript for an ECharts pie or doughnut chart of data health, whose rows are
 * embedded as dataSet2 and read through their Category and Data fields. Chart and option variables
 * carry the num suffix, keeping one chart's variables apart from another's. SetRestofOptions
 * writes the globals depth and data, the option object, its first application and the RollUp
 * function. RollUp, Refresh and PreserveOptions then rewrite the live option when the shown rows
 * change, and a Back toolbox button calls MoveBack.
 */
using System;
using System.Linq;
using System.Text;

namespace Selmerel.Visualization
{
    internal class EchartsPieRendererDataPrep : EchartsPlotRendererDataPrep
    {
        /// <summary>
        /// StartEmbedData and StopEmbedData bracket the embedded rows into the constant dataSet2,
        /// which AddVariables and Refresh read back.
        /// </summary>
        public override string StartEmbedData()
        {
            return  "const dataSet2 = [" ;
        }

        public override string StopEmbedData()
        {
            return "];\n";
        }

        /// <summary>
        /// Applies the option only when option{num} exists and is an object; the true argument
        /// makes ECharts replace the option rather than merge it.
        /// </summary>
        protected override StringBuilder AssignOptions(StringBuilder text)
        {
            text.Append("if (option" + num + " && typeof option" + num + " === \"object\") {\n"
                        + "    myChart" + num + ".setOption(option" + num + ", true);\n}\n");
            return text;
        }

        /// <summary>
        /// Refresh snapshots the current options before RollUp rebuilds the chart from dataSet2 and
        /// depth returns to 0; PreserveOptions then reapplies the label visibility from that
        /// snapshot so a label toggle survives the reset.
        /// </summary>
        protected override StringBuilder AddRefreshChart(StringBuilder text)
        {
            text.Append("function Refresh" + num + "(){\n"
                + "    let current_options = myChart" + num + ".getOption();\n"
                + "    data = dataSet2;\n"
                + "    RollUp(dataSet2);\n"
                + "    depth = 0;\n"
                + "    PreserveOptions(current_options);\n"
                + "}\n");
            return text;
        }

        /// <summary>
        /// Flips label and label-line visibility together on the live chart and also writes the new
        /// state into option{num}, because RollUp's replacing setOption would otherwise bring back
        /// the old label setting. The function name carries no num suffix.
        /// </summary>
        protected override StringBuilder AddTogglePlotLabels(StringBuilder text)
        {
            text.Append("function TogglePlotLabels(){\n"
                + "   let show = !myChart" + num + ".getOption().series[0].label.show;"
                + "   myChart" + num + ".setOption({\n"
                + "       series:[{\n"
                + "           label: {\n"
                + "               show: show,\n"
                + "           },\n"
                + "           labelLine: {\n"
                + "               show: show,\n"
                + "           }\n"
                + "       }]\n   });\n"
                + "   option" + num + ".series[0].label.show = show;\n}\n");
            return text;
        }

        /// <summary>
        /// Casts to PieProperties, so any other type throws InvalidCastException. RollUp is emitted
        /// only as a function declaration; nothing here calls it at load time.
        /// </summary>
        public override string SetRestofOptions(PlotPropertiesBase plotPropertiesBase)
        {
            var text = new StringBuilder();
            var plotProperties = (PieProperties)plotPropertiesBase;
            text = AddVariables(text);
            text = BuildGraphOptions(text, plotProperties);
            text = AssignOptions(text);
            text = AddRollUpFunction(text, plotProperties);
           
            return text.ToString();
        }

        /// <summary>
        /// colors gives each health category a fixed color; AddColorPallete picks from it by the
        /// categories present in dimensions2.
        /// </summary>
        private StringBuilder AddVariables(StringBuilder text)
        {
            text.Append("var depth = 0;\n");
            text.Append("var data = dataSet2;\n");
            text.Append("var colors = [ " +
                "{ 'Category': 'Healthy Data'," + "'color': '#91cc75'}," +
                "{ 'Category': 'Missing Data'," + "'color': '#fac858'}," +
                "{ 'Category': 'Invalid Data'," + "'color': '#ee6666'},];\n");
            return text;
        }

        public override StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
        {
            var plotProperties = (PieProperties)plotPropertiesBase;
            text.Append("option" + num +" = {\n");
            // The title text is always 'Data Health'; RollUp later switches the subtitle and the
            // Back tool.
            text = AddtitleOptions(text, "Data Health", plotProperties.Subtitle).Append(",\n");
            text = AddtooltipOptionsPieChart(text).Append(",\n");
            text = AddlegendOptionsPieChart(text, plotProperties).Append(",\n");
            text = AddToolboxOptionsDataPrep(text).Append(",\n");
            if (!string.IsNullOrEmpty(plotProperties.Note) && !string.IsNullOrWhiteSpace(plotProperties.Note)) 
                text = AddNoteGraphic(text, plotProperties.Note, plotProperties.Title).Append(",\n");
            text.Append("series:[\n");
            // PieType.Doughnut selects the ring series; any other value gives the plain pie.
            text = (plotProperties.PieType == PieType.Doughnut ?
                AddPieSeriesDoughnut(text, plotProperties) :
                AddPieSeries(text, plotProperties)).Append(",\n");
            text.Append("    ],\n");
            text = AddColorPallete(text).Append(",\n");
            text.Append("};\n");
            return text;
        }
        protected StringBuilder AddtooltipOptionsPieChart(StringBuilder text)
        {
            // The header is dimensions2[0], whereas the nested variant uses the series name and
            // dimensions2[depth]; values are rounded to two decimals.
            text.Append("tooltip: { \n"
                + "    confine: 'true',\n"
                + "    trigger: 'item',\n"
                + "    formatter: function(params){\n"
                + "        let val = Math.round((params.data.value + Number.EPSILON) * 100) / 100;\n"
                + "        return `${params.marker} ${dimensions2[0]} <br> ${params.name}: ${val} (${params.percent}%)`;\n"
                + "    }\n"
                + "}");
            return text;
        }

        protected StringBuilder AddtooltipOptionsPieChartNested(StringBuilder text)
        {
            text.Append("tooltip: { \n"
                + "    confine: 'true',\n"
                + "    trigger: 'item',\n"
                + "    formatter: function(params){\n"
                + "        let val = Math.round((params.data.value + Number.EPSILON) * 100) / 100;\n"
                + "        return `${params.seriesName} <br> ${params.marker} ${dimensions2[depth]} <br> ${params.name}: ${val} (${params.percent}%)`;\n"
                + "    }\n"
                + "}");
            return text;
        }

        private StringBuilder AddlegendOptionsPieChart(StringBuilder text, PieProperties plotProperties)
        {
            // Only categories with Data above 0 get a legend entry: rows Healthy Data 10, Missing
            // Data 0, Invalid Data 2 list Healthy Data and Invalid Data. LegendsTop is written as
            // a percentage from the top.
            text.Append("legend: {" +
                "\n    orient: 'vertical'," +
                "\n    type: 'scroll'," +
                "\n    right: '55%'," +
                "\n    top: '" + plotProperties.LegendsTop.ToString() + "%'," +
                "\n    show: true," +
                "\n    tooltip: {\n" +
                "    confine: 'true',\n" +
                "      show: true" +
                "\n    }," +
                "\n    borderWidth: 2," +
                "\n    borderRadius: 10," +
                "\n    data: data.filter(dat => dat.Data > 0).map(dat => dat.Category)}");
            return text;
        }

        private StringBuilder AddPieSeries(StringBuilder text, PieProperties plotProperties)
        {
            var showLabels = plotProperties.ShowLabels ? "true" : "false";
            // Each row becomes {value: Data, name: Category}; the pie has a 55% radius, is offset
            // by left 25% and is colored per data item.
            text.Append($@"{{
    name: 'pie',
    type: 'pie',
    radius: '55%',
    left: '25%',
    colorBy: 'data',
    data: data.map(function(dat) {{
        return {{value: dat.Data, name: dat.Category}}
    }}),
    label: {{
        show: {showLabels}
    }},
    animationThreshold: 100,
    emphasis: {{
        itemStyle: {{
            shadowBlue: 10,
            shadowOffsetX: 0,
            shadowColor: 'rgba(0, 0, 0, 0.5)'
        }}
    }}
}}");
            return text;
        }
        private StringBuilder AddColorPallete(StringBuilder text)
        {
            // Keeps the colors entries whose Category appears in dimensions2, in the order of
            // colors: if dimensions2 holds 'Invalid Data' and 'Healthy Data', the palette is
            // ['#91cc75', '#ee6666'].
            text.Append("color: colors.filter(col => dimensions2.includes(col.Category)).map(col => col.color)");
            return text;
        }
        private StringBuilder AddPieSeriesDoughnut(StringBuilder text, PieProperties plotProperties)
        {
            var showLabels = plotProperties.ShowLabels ? "true" : "false";
            // A ring between 40% and 60% radius with single-slice selection; the data mapping and
            // labels match the plain pie.
            text.Append($@"{{
    name: 'pie',
    type: 'pie',
    radius: ['40%', '60%'],
    selectedMode: 'single',
    data: data.map(function(dat) {{
        return {{value: dat.Data, name: dat.Category}}
    }}),
    label: {{
        show: {showLabels}
    }},
    animationThreshold: 100,
    emphasis: {{
        itemStyle: {{
            shadowBlue: 10,
            shadowOffsetX: 0,
            shadowColor: 'rgba(0, 0, 0, 0.5)'
        }}
    }}
}}");
            return text;
        }

        protected override StringBuilder AddPreserveOptions(StringBuilder text)
        {
            // Merges label and label-line visibility from a saved getOption result, leaving the
            // rest of the rebuilt chart untouched.
            text.Append("function PreserveOptions(current_options){\n"
                + "   myChart" + num + ".setOption({\n"
                + "       series: [{\n"
                + "           label: {\n"
                + "               show: current_options.series[0].label.show\n"
                + "           },\n"
                + "           labelLine: {\n"
                + "               show: current_options.series[0].label.show\n"
                + "           }\n"
                + "       }]\n   });\n};\n");
            return text;
        }

        private StringBuilder AddToolboxOptionsDataPrep(StringBuilder text)
        {
            // The Back tool starts hidden and calls MoveBack when clicked; RollUp shows it
            // whenever the first shown row has a parent.
            text.Append("toolbox: {\n"
                + "   show: true,\n"
                + "   top: 20,\n"
                + "   feature: {\n"
                + "       myTool1:{\n"
                + "           show: false,\n"
                + "           title: 'Back',\n"
                + "           icon: 'path://M11.739,13.962c-0.087,0.086-0.199,0.131-0.312,0.131c-0.112,0-0.226-0.045-0.312-0.131l-3.738-3.736c-0.173-0.173-0.173-0.454,0-0.626l3.559-3.562c0.173-0.175,0.454-0.173,0.626,0c0.173,0.172,0.173,0.451,0,0.624l-3.248,3.25l3.425,3.426C11.911,13.511,11.911,13.789,11.739,13.962 M18.406,10c0,4.644-3.763,8.406-8.406,8.406S1.594,14.644,1.594,10S5.356,1.594,10,1.594S18.406,5.356,18.406,10 M17.521,10c0-4.148-3.373-7.521-7.521-7.521c-4.148,0-7.521,3.374-7.521,7.521c0,4.148,3.374,7.521,7.521,7.521C14.147,17.521,17.521,14.148,17.521,10',\n"
                + "           onclick: function(){\n"
                + "               MoveBack();\n"
                + "           }\n"
                + "       },\n"
                + "   },\n}");
            return text;
        }

        private StringBuilder AddRollUpFunction(StringBuilder text, PlotPropertiesBase plotProperties)
        {
            // Rebuilds legend and series data from the given rows; unlike the initial legend,
            // zero-valued categories are kept. A non-null Parent on the first row shows the Back
            // tool and sets the subtitle to dimensions[depth-2] followed by data.ParentName in
            // parentheses. Otherwise the Back tool is hidden and the configured Subtitle is
            // restored. The final setOption replaces the whole option.
            text.Append("function RollUp(data){\n"
                + "        option" + num + ".legend.data = data.map(dat => dat.Category);\n"
                + "        option" + num + ".series[0].data = data.map(function(dat) {\n"
                + "            return {value: dat.Data, name: dat.Category}\n"
                + "        });\n"
                + "        if (data[0].Parent !== null) {\n"
                + "            option" + num + ".toolbox.feature.myTool1.show = true;\n"
                + "            option" + num + ".title.subtext = `${dimensions[depth-2]} (${data.ParentName})`;\n"
                + "        }\n"
                + "        else{\n"
                + "            option" + num + ".toolbox.feature.myTool1.show = false;\n"
                + "            option" + num + ".title.subtext = \"" + plotProperties.Subtitle + "\";\n"
                + "        }\n"
                + "        myChart" + num +".setOption(option" + num +", true);\n"
                + "}\n");

            return text;
        }
    }
}
