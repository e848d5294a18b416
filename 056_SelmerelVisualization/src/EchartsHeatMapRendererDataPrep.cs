/*
 * Generates the ECharts correlation heat map script. AddHeatMapData writes the cells as [x, y,
 * value] triples into the dataSet array opened and closed by StartEmbedData and StopEmbedData.
 * SetXAxisLabels writes Xdata, and SetYAxisLabels derives Ydata as its reverse, so the cell order
 * must match that reversal. SetRestofOptions then emits the option literal and applies it; the
 * literal is stored in a variable suffixed by num, so several heat maps on one page keep separate
 * options. Decision-tree maps get axis names and hide the colour scale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;

namespace Selmerel.Visualization
{
    internal class EchartsHeatMapRendererDataPrep : EchartsPlotRendererDataPrep
    {
        public override string StartEmbedData()
        {
            return "const dataSet = [";
        }

        public override string StopEmbedData()
        {
            return "];\n";
        }

        /// <summary>
        /// For each row i and position j it writes [i, j, correlation[i, column - j - 1]],
        /// reversing the second index to match the reversed Ydata. E.g. with column = 3, row 0
        /// gives [0, 0, c[0,2]], [0, 1, c[0,1]], [0, 2, c[0,0]], and ', ' separates rows. Values
        /// use the invariant culture so decimals print with a dot. A matrix smaller than column by
        /// column throws IndexOutOfRangeException.
        /// </summary>
        public override string AddHeatMapData(double[,] correlation, int column)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < column; i++)
            {
                for (int j = 0; j < column; j++)
                {
                    if (j == column - 1)
                    {
                        text.Append($"[{i}, {j}, {correlation[i, column-j-1].ToString(CultureInfo.InvariantCulture)}]");
                    }
                    else
                    {
                        text.Append($"[{i}, {j}, {correlation[i, column - j - 1].ToString(CultureInfo.InvariantCulture)}], ");
                    }
                }
                text.Append(", ");
            }

            return text.ToString();
        }

        /// <summary>
        /// Labels are taken from columns at the indices in columnNo, in that order. Each is
        /// JavaScript-escaped inside single quotes, and a null name becomes ''. An index outside
        /// columns throws.
        /// </summary>
        public override string SetXAxisLabels(string[] columns, List<int> columnNo)
        {
            StringBuilder text = new StringBuilder();

            text.Append("const Xdata = [ ");

            foreach (var ind in columnNo)
            {
                text.Append($"'{JavaScriptEncoder.Default.Encode(columns[ind] ?? string.Empty)}', ");
            }

            text.Append(" ]\n");

            return text.ToString();
        }

        public override string SetYAxisLabels()
        {
            StringBuilder text = new StringBuilder();

            // The spread copies Xdata first because reverse works in place and would otherwise
            // reverse the x labels too.
            text.Append("const Ydata = [...Xdata];\nYdata.reverse();\n");

            return text.ToString();
        }

        public override string SetRestofOptions(PlotPropertiesBase plotPropertiesBase)
        {
            StringBuilder text = new StringBuilder();
            // The cast throws InvalidCastException unless the properties are HeatMapProperties.
            var plotProperties = (HeatMapProperties)plotPropertiesBase;

            text = BuildGraphOptions(text, plotProperties);

            text = AssignOptions(text);

            return text.ToString();
        }

        protected override StringBuilder AssignOptions(StringBuilder text)
        {
            // Overridden because this chart's option lives in option<num> rather than option;
            // passing true replaces any earlier options.
            text.Append("if (option" + num + " && typeof option" + num + " === \"object\") {\n" +
                        "    myChart" + num + ".setOption(option" + num + ", true);\n" +
                        "}\n");

            return text;
        }

        protected override StringBuilder AddRefreshChart(StringBuilder text)
        {
            // Captures the current options, reapplies the original option<num> in full, then hands
            // the captured options to PreserveOptions.
            text.Append("function Refresh" + num + "(){\n" +
                "    let current_options = myChart" + num + ".getOption();\n" +
                "    myChart" + num + ".setOption(option" + num + ", true);\n" +
                "    PreserveOptions(current_options);\n" +
                        "}\n");
            return text;
        }

        public override StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
        {
            HeatMapProperties heatmapProperties = (HeatMapProperties)plotPropertiesBase;

            // Axis names stay empty unless the map is a decision tree.
            string xAxisLabel = string.Empty, yAxisLabel = string.Empty;
            // For decision tree heat maps (x axis: Actual Values, y axis: Predicted Values)
            if (heatmapProperties.IsDecisionTree)
            {
                xAxisLabel = "Actual Values";
                yAxisLabel = "Predicted Values";
            }

            // Initialise chart object
            text.Append("option" + num + " = {\n");

            // Add tooltip options
            AddtooltipOptionsHeatMap(text).Append(",\n");

            // Add title options
            AddtitleOptions(text, "Correlation Matrix", plotPropertiesBase.Subtitle).Append(",\n");

            // Add grid options
            AddGridOptionsHeatMap(text, plotPropertiesBase).Append(",\n");

            // Add x and y axis options
            AddXAxisOptionsHeatMap(text, new AxisOptions(xAxisLabel, false, false, plotPropertiesBase.XAxisLabel)).Append(",\n");
            AddYAxisOptionsHeatMap(text, new AxisOptions(yAxisLabel, false, false, plotPropertiesBase.YAxisLabel)).Append(",\n");

            // Add visual map options
            double min = -1;
            double max = 1;
            // The colour scale is fixed to -1 through 1, the range of a correlation coefficient.
            // It is shown for correlation maps and hidden for decision trees: IsDecisionTree true
            // passes "false".
            AddVisualMapOptionsHeatMap(text, min, max, (!(heatmapProperties.IsDecisionTree)).ToString().ToLower(), heatmapProperties.Precision).Append(",\n");

            // Add series
            text.Append("series:[\n");

            // A single heatmap series follows; the array and object close right after it.
            AddHeatMapSeries(text).Append(",\n");

            text.Append("    ]\n");

            text.Append("};\n");

            return text;
        }

        protected StringBuilder AddtooltipOptionsHeatMap(StringBuilder text)
        {
            text.Append("tooltip: { \n    confine: 'true',\n    position: 'top'\n}");

            return text;
        }

        protected StringBuilder AddGridOptionsHeatMap(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
        {

            // Three layouts. Decision trees get a centred grid 50% wide and 50% high. GLM maps get
            // a centred grid 30% wide and 60% high. Anything else, including null properties, gets
            // a 60% high grid with containLabel, so axis labels fit inside it.
            if(plotPropertiesBase != null && plotPropertiesBase.IsDecisionTree)
            {
                text.Append("grid: { \n" +
                    "    height: '50%',\n"+
                    "    left: 'center',"+
                    "    top: '10%',"+
                    "    width: '50%'");
            }
            else if(plotPropertiesBase != null && plotPropertiesBase.IsGLM)
            {
                text.Append("grid: { \n" +
                    "    height: '60%',\n" +
                    "    top: '10%',\n");
                text.Append("    width: '30%',\n" +
                    "    left: 'center'\n");
            }
            else
            {
                text.Append("grid: { \n" +
                   "    height: '60%',\n" +
               "    top: '12%',\n" +
               "    bottom: '3%',\n" +
               "    left: '3%',\n" +
               "    right: '4%',\n" +
               "    containLabel: true\n");
            }


            // The closing brace is shared by all three branches, none of which closes the grid
            // object itself.
            text.Append("}\n");

            return text;
        }

        protected StringBuilder AddXAxisOptionsHeatMap(StringBuilder text, AxisOptions options)
        {
            // Category axis over Xdata with split areas, and its name centred 50 px from the axis.
            text.Append("xAxis: { \n" +
                    "    type: 'category',\n" +
                    "    data: Xdata,\n" +
                    "    splitArea: {\n" +
                    "       show: true\n" +
                    "    },\n" +
               "   name: \"" + options.Name + "\",\n" +
                "    nameLocation: 'middle',\n" +
                    "    nameGap: 50\n" +
                    "}");

            return text;
        }

        protected StringBuilder AddYAxisOptionsHeatMap(StringBuilder text, AxisOptions options)
        {
            // Labels are truncated by window width. Above 800 px, names over 15 characters keep
            // 13; between 500 and 800 px, names over 10 keep 8; below 500 px, names over 5 keep 3;
            // each is followed by '..'. At exactly 500 or 800 px no branch matches and labels stay
            // whole.
            text.Append("yAxis: { \n    type: 'category',\n" +
                        "    data: Ydata,\n" +
                        "    axisLabel: {\n" +
                        "        formatter: function(value, index){\n" +
                        "           let val = value;\n" +
                        "           if (window.innerWidth > 800 && value.length > 15){\n" +
                        "               val = value.substring(0, 13).concat('..');\n" +
                        "           }\n" +
                        "           else if (window.innerWidth > 500 && window.innerWidth < 800 && value.length > 10){\n" +
                        "               val = value.substring(0, 8).concat('..');\n" +
                        "           }\n" +
                        "           else if (window.innerWidth < 500 && value.length > 5){\n" +
                        "               val = value.substring(0, 3).concat('..');\n" +
                        "           }\n" +
                        "           return val;\n" +
                        "        }\n" +
                        "    },\n" +
                        "    splitArea: {\n" +
                        "       show: true\n" +
                        "    },\n" +
                "   name: \"" + options.Name + "\",\n" +
                "    nameLocation: 'middle',\n" +
                        "    nameGap: 80\n" +
                        "}");
            return text;
        }

        protected StringBuilder AddVisualMapOptionsHeatMap(StringBuilder text, double min, double max, string show, int precision)
        {
            // Continuous horizontal colour bar placed under the grid. min and max use the
            // invariant culture so they print as JavaScript numbers, and precision sets the
            // decimals shown on the bar.
            text.Append("visualMap: { \n" +
                    "    min: " + min.ToString(CultureInfo.InvariantCulture) + ",\n" +
                        "    max: " + max.ToString(CultureInfo.InvariantCulture) + ",\n" +
                        "    calculable: true,\n" +
                        "    orient: 'horizontal',\n" +
                        "    left: 'center',\n" +
                        "    inRange: {\n" +
                        "       color: ['#96f2eb','#1c3ead']\n" +
                        "    },\n" +
                        "    bottom: '10%',\n" +
                        "    show: " + show + ",\n" +
                        "    precision: " + precision + "\n" +
                        "}");

            return text;
        }

        private StringBuilder AddHeatMapSeries(StringBuilder text)
        {
            // Single heatmap series reading the [x, y, value] triples from dataSet, with each
            // cell's value printed as a 10-point label.
            text.Append("{\n" +
                    "    name: 'correlation',\n" +
                    "    data: dataSet,\n" +
                    "    type: 'heatmap',\n" +
                    "    label: {\n" +
                    "        show: true,\n" +
                    "        fontSize: '10'\n" +
                    "    },\n" +
                    "    emphasis: {\n" +
                    "        itemStyle: {\n" +
                    "            shadowBlur: 10,\n" +
                    "            shadowColor: 'rgba(0,0,0,0.5)'\n" +
                    "        }\n" +
                "    }\n" +
                        "}");

            return text;
        }
    }
}
