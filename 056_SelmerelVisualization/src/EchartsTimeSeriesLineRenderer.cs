/*
 * Produces the ECharts script for a forecast line drawn inside a shaded confidence band. Data
 * arrays are embedded one at a time as data0, data1, data2 and data3, and the counter k advances
 * after each closed block. SetRestofOptions then emits a shift variable, the option object and the
 * assignment. The x axis reads data0 and the forecast reads data1. The band is built from data2
 * and data3 by stacking a hidden lower line under a filled width line, so the four arrays must be
 * embedded in that order before the generated options run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Selmerel.Visualization
{
    internal class EchartsTimeSeriesLineRenderer : EchartsPlotRenderer
    {
        /// <summary>
        /// Index appended to the next embedded array's name. It starts at 0 and only StopEmbedData
        /// advances it, so each name depends on how many blocks this instance has already closed.
        /// </summary>
        public int k = 0;
        public override string StartEmbedData()
        {
            // For k = 2 this yields "data2 =[", the lower-bound array that the shift variable and
            // the band read.
            return "data" + k + " =" + "[";
        }

        public override string StopEmbedData()
        {
            string text = base.StopEmbedData();
            // k is advanced only after the base closing text is produced, so the next
            // StartEmbedData names the following array.
            k++;
            return text;
        }

        public override string SetRestofOptions(PlotPropertiesBase plotProperties)
        {
            StringBuilder text = new StringBuilder();
            // The shift variable has to be declared before the option object because the series
            // data expressions read it.
            text = AddVariables(text, plotProperties);

            text = BuildGraphOptions(text, plotProperties);


            text = AssignOptions(text);
            return text.ToString();
        }

        private StringBuilder AddVariables(StringBuilder text, PlotPropertiesBase plotProperties)
        {
            // Sets base to minus the floored minimum of data2. For data2 = [3.7, 2.2, 5] the
            // reduce gives 3, then 2, then 2, so base = -2 and the lowest lower bound is drawn at
            // 0.2. An empty data2 leaves the reduce at Infinity and base at -Infinity.
            text.Append(
            "var base = -data2.reduce(function (min, val) {\n" +
            "  return Math.floor(Math.min(min, val));\n" +
            "}, Infinity);\n"
            );
            return text;
        }

        public override StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
        {
            // The cast throws InvalidCastException if another properties type is passed.
            TimeSeriesLineProperties plotProperties = (TimeSeriesLineProperties)plotPropertiesBase;
            text.Append("option = {\n");

            text = AddtitleOptions(text, plotProperties.Title, plotProperties.Subtitle);
            text.Append(",\n");
            text = AddEmptytooltipOptions(text);
            text.Append(",\n");
            text = AddToolboxOptions(text, plotProperties);
            text.Append(",\n");
            // The x-axis categories come from the first embedded array, data0.
            text = AddXAxisOptionsWithDataVariable(text, new AxisOptions(plotProperties.XAxisLabel, false, false, "data0"));
            text.Append(",\n");
            text = AddYAxisOptionsWithFormat(text, new AxisOptions(plotProperties.YAxisLabel, false, false, ""));
            text.Append(",\n");

            text.Append("series:[\n");

            EchartsLineTimeSeries[] series = InitializeSeries();
            // n matches the three entries InitializeSeries returns. Each entry is followed by a
            // comma, which a JavaScript array literal accepts after its last element.
            int n = 3;
            for (int i = 0; i < n; i++)
            {
            // At 10000 or more data points every series gets average sampling.
            bool IsTooLarge = plotProperties.DataSetCount >= 10000;
            text = AddLineTimeSeries(text, plotProperties, series[i], IsTooLarge);
            text.Append(",\n");
            }
            text.Append("]\n");

            text.Append("};\n");

            return text;
        }

        /// <summary>
        /// Order matters because ECharts adds series that share a stack name in sequence. The
        /// transparent lower bound (data2 + base) is laid down first, and the upper series adds
        /// only the width data3 - data2, so its top lands at data3 + base and the grey area fills
        /// the gap. The forecast adds the same base so it stays aligned with the shifted band, and
        /// it is not stacked.
        /// </summary>
        private EchartsLineTimeSeries[] InitializeSeries()
        {
            return new List<EchartsLineTimeSeries>
            {
                new EchartsLineTimeSeries
                {
                    Name = "Lower Bound",
                    Data = "data2.map(function (item) {\n    return item + base;\n})",
                    LineStyle = true,
                    LineStyleOpacity = 0,
                    Stack = true,
                    Symbol = false
                },
                new EchartsLineTimeSeries
                {
                    Name = "Upper Bound",
                    Data = "data3.map(function(item, index) {\n    return item - data2[index];\n})",
                    LineStyle = true,
                    LineStyleOpacity = 0,
                    AreaStyle = true,
                    AreaStyleColor = "#ccc",
                    Stack = true,
                    Symbol = false
                },
                new EchartsLineTimeSeries
                {
                    Name = "Forecasted",
                    Data = "data1.map(function(item, index) {\n    return item + base\n})",
                    ItemStyle = true,
                    ItemStyleColor = "#c23531",
                    Stack = false,
                    Symbol = false
                }
            }.ToArray();
        }

        private StringBuilder AddToolboxOptions(StringBuilder text, PlotPropertiesBase plotProperties)
        {
            text.Append(
            "toolbox: {\n" +
            "    feature: {\n"
            );
            // The reset-zoom button is offered only when data zoom is enabled.
            if (plotProperties.EnableDataZoom)
            {
            text = AddResetZoomToolbox(text);
            text.Append(",\n");
            }
            text.Append(
            "    },\n" +
            "    left: 15,\n" +
            "    top: 5\n" +
            "}\n"
            );
            return text;
        }

        /// <summary>
        /// Writes one series object. Data is inserted verbatim as a JavaScript expression, not
        /// quoted, and HoverAnimation is lowered to the literal true or false.
        /// </summary>
        protected StringBuilder AddLineTimeSeries(StringBuilder text, TimeSeriesLineProperties properties, EchartsLineTimeSeries series, bool IsTooLarge = false)
        {
            text.Append(
            "{\n" +
            "    name: '" + series.Name + "',\n" +
            "    type: 'line',\n" +
            "    data: " + series.Data + ",\n" +
            "    hoverAnimation: " + series.HoverAnimation.ToString().ToLower() + ",\n"
            );
            if (series.AreaStyle)
            {
                {
                    text.Append(
                    "    areaStyle: {\n" +
                    "        color: '" + series.AreaStyleColor + "'\n" +
                    "    },\n"
                    );
                }
            }
            if (series.LineStyle)
            {
                text.Append(
                "    lineStyle: {\n" +
                "        opacity: " + series.LineStyleOpacity + "\n" +
                "    },\n"
                );
            }
            // Every stacked series uses the name 'confidence-band', so all stacked entries sum
            // onto one another.
            if (series.Stack)
            {
                text.Append("stack: 'confidence-band',\n");
            }
            if (!series.Symbol)
            {
                text.Append("symbol: 'none',\n");
            }
            if (series.ItemStyle)
            {
                {
                    text.Append(
                    "    itemStyle: {\n" +
                    "        color: '" + series.ItemStyleColor + "'\n" +
                    "    },\n"
                    );
                }
            }
            // Large plots drop point symbols and animation. This is separate from the 10000-point
            // sampling switch below.
            if (properties.IsLarge)
            {
                text.Append(
                    "    showSymbol: false,\n" +
                    "    animation: false,\n"
                    );
            }
            if (IsTooLarge)
            {
                text.Append("    sampling: 'average',\n");
            }
            text.Append("}\n");
            return text;
        }
    }

    /// <summary>
    /// Settings holder read by AddLineTimeSeries, where each flag decides whether the matching key
    /// is written. Unset booleans default to false, so hover animation is off and symbol 'none' is
    /// written unless Symbol is set.
    /// </summary>
    internal class EchartsLineTimeSeries
    {
        public string Type { get { return PlotType.Line.ToString().ToLower(); } }
        public string? Name { get; set; }
        /// <summary>
        /// Holds JavaScript source, such as a map over an embedded array, rather than a data
        /// literal.
        /// </summary>
        public string? Data { get; set; }

        public bool HoverAnimation { get; set; }
        public bool LineStyle { get; set; }
        public double LineStyleOpacity { get; set; }
        public bool Stack { get; set; }
        public bool Symbol { get; set; }
        public bool AreaStyle { get; set; }
        public string? AreaStyleColor { get; set; }

        public bool ItemStyle { get; set; }
        public string? ItemStyleColor { get; set; }
    }
}
