/*
 * Renders one histogram per numeric field on a single chart, with a dropdown to switch between
 * them. The page script keeps every field's data side by side: data, minAllFields, maxAllFields
 * and intervalAllFields are indexed by field position, matching numericColumns. The chart starts
 * on field 0, and ChangeGraph swaps the x axis range, the axis name and both series' data to the
 * chosen index. The dropdown markup, its styling, the column list and the two script functions
 * that fill it and react to it are added on top of the histogram renderer.
 */
using System.Text;
using System.Web;

namespace Selmerel.Visualization;

internal class EchartsHistogramPreAnalyticsRenderer : EchartsHistogramRenderer
{
    public override string StopEmbedData()
    {
        return null;
    }

    public override StringBuilder AddContainerDivs(StringBuilder text, string id = "", PlotPropertiesBase plotPropertiesBase = null)
    {
        // The dropdown starts hidden and is revealed by AddDropdownOptions once its options are
        // filled; its onchange calls ChangeGraph.
        text.Append("<div id=\"" + id + "\" style=\"height:100%\"></div>\n");
        text.Append("<div id=\"dropdownDiv\" class=\"dropdown\" style=\"display: none;\">\n" +
                    "   <label for= \"dropdown\" > Change Field: </label >\n   <select id = \"dropdownSelect\" onchange = \"ChangeGraph()\" ></select >\n</div >\n");
        return text;
    }

    public override StringBuilder AddStyles(StringBuilder text)
    {
        // The body is fixed to full height with no scrolling so the chart div's 100% height fills
        // the window; the dropdown floats over the chart's top-right corner.
        text.Append("<style>\n   html, body{\n       margin: 0;\n       height: 100%;\n       overflow: hidden;\n   }\n" +
                    "   div.dropdown {\n       position: absolute;\n       top: 20px;\n       right: 40px;\n       font-size: 14px;\n       font-family: Tahoma, sans-serif;\n   }\n</style>\n");
        return text;
    }

    protected override StringBuilder AddVariables(StringBuilder text, HistogramProperties plotProperties)
    {

        // Axis labels are shown only when the data is not large, and bar value labels only when
        // axis labels are not rotated.
        string skipLabel = plotProperties.IsLarge ? "false" : "true";
        string lineGraphLabel = plotProperties.AxisLabelRotation == 0 ? "true" : "false";
        text.Append($"var showAxisLabel = {skipLabel};\n");
        text.Append($"var showSeriesLabel = {lineGraphLabel};\n");
        text.Append($"var rotateAxisLabel = {plotProperties.AxisLabelRotation};\n");
        var numericColumns = plotProperties.Fields.ToArray();
        // Builds a JavaScript array literal of encoded names: fields a and b give ['a', 'b', ],
        // and JavaScript array syntax accepts the trailing comma.
        string specifics = "[";
        foreach (var column in numericColumns)
        {
            specifics = specifics + "'" + HttpUtility.JavaScriptStringEncode(column) + "', ";
        }
        specifics = specifics + "]";
        text.Append($"const numericColumns = {specifics};\n");
        text.Append("var selectedColumn;\n");
        // Emits a call that fills the dropdown when the script runs; selectedColumn is still
        // undefined then, so no option is marked selected.
        text.Append("AddDropdownOptions();\n");
        return text;
    }

    protected override StringBuilder AddXAxisOptionsWithInterval(StringBuilder text, AxisOptions options, string showSplit = "true")
    {
        // Starts on field 0; ChangeGraph later overwrites min, max, interval and name with the
        // chosen field's entries.
        text.Append("xAxis: {\n    type: 'value',\n    min: minAllFields[0],\n" +
                    "    max: maxAllFields[0],\n    interval: intervalAllFields[0],\n    splitLine:{" +
                    "\n        show: " + showSplit + "\n    },\n" +
                    "    axisLabel:{\n" +
                    "        hideOverlap: true,\n" +
                    "        formatter: function(value,index){\n" +
                    "            return LimitNumericValues(value);\n" +
                    "        }\n" +
                    "    },\n    " +
                    "name: numericColumns[0],\n    " +
                    "nameLocation: 'middle',\n    " +
                    "nameGap: 25\n" + ",    axisTick: {\n" +
                    "        alignWithLabel: true\n" +
                    "    },\n}");

        return text;
    }

    protected override StringBuilder AddHistogramSeries(StringBuilder text, PlotPropertiesBase plotProperties, string smoothline = "")
    {
        HistogramProperties histogramProp = (HistogramProperties)plotProperties;
        // Two series share one field's data: a custom bar series drawn by renderItem from columns
        // 0 and 1 with height from column 2, and a line through column 3 at the same height.
        // ChangeGraph addresses them as series[0] and series[1], so their order must stay.
        text.Append("series: [\n   {\n       name: '" + HttpUtility.JavaScriptStringEncode(histogramProp.Fields[0]) + "',\n" +
                    "       type: 'custom',\n" +
                    "       renderItem: renderItem,\n" +
                    "       label:\n       {\n           show: showSeriesLabel,\n" +
                    "           position: 'insideTop'\n       },\n" +
                    "       encode:\n       {\n           x:[0, 1],\n" +
                    "           y: 2,\n" +
                    "           tooltip: 2,\n" +
                    "           label: 2\n       },\n" +
                    "       data: data[0]\n   },\n   {\n       name: '" + HttpUtility.JavaScriptStringEncode(histogramProp.Fields[0]) + "',\n" +
                    "       type: 'line',\n      smooth: '" + smoothline + "',\n" +
                    "       color: ['rgb(0, 0, 255)'],\n" +
                    "       encode: {\n           x: 3,\n" +
                    "           y: 2,\n" +
                    "           tooltip: 2,\n       },\n" +
                    "       data: data[0]\n   }\n]\n");

        return text;
    }

    protected override StringBuilder AddToolboxCommandMethods(StringBuilder javascriptfiletext, PlotPropertiesBase plotProperties)
    {
        // The base toolbox commands come first, then the two dropdown functions.
        javascriptfiletext = base.AddToolboxCommandMethods(javascriptfiletext, plotProperties);
        javascriptfiletext = this.AddDropDownOptions(javascriptfiletext);
        javascriptfiletext = this.AddChangeGraph(javascriptfiletext);
        return javascriptfiletext;
    }

    private StringBuilder AddDropDownOptions(StringBuilder text)
    {
        // option.value is set from a number but read back as a string, so the strict comparison
        // only matches once ChangeGraph has stored the select's string value in selectedColumn.
        text.Append("function AddDropdownOptions() {\n" +
                    "let dropdownSelect = document.getElementById(\"dropdownSelect\");\n    " +
                    "for (let i = 0; i < numericColumns.length; i++)\n    {\n" +
                    "       var option = document.createElement(\"option\");\n        option.value = i;\n" +
                    "        option.text = numericColumns[i];\n" +
                    "        if (selectedColumn === option.value)\n" +
                    "            option.setAttribute('selected', true);\n" +
                    "        dropdownSelect.appendChild(option);\n    }\n" +
                    "    document.getElementById(\"dropdownDiv\").style.display = '';\n}\n");

        return text;
    }

    private StringBuilder AddChangeGraph(StringBuilder text)
    {
        // selected is the string index from the dropdown and indexes every per-field array;
        // passing true to setOption replaces the whole option instead of merging it, so settings
        // from the previous field do not linger.
        text.Append("function ChangeGraph() {\n" +
                    "   var selected = document.getElementById(\"dropdownSelect\").value;\n" +
                    "   selectedColumn = selected;\n" +
                    "   option.xAxis.max = maxAllFields[selectedColumn];\n" +
                    "   option.xAxis.min = minAllFields[selectedColumn];\n" +
                    "   option.xAxis.interval = intervalAllFields[selectedColumn];\n" +
                    "   option.xAxis.name = numericColumns[selectedColumn];\n" +
                    "   option.series[0].data = data[selectedColumn];\n" +
                    "   option.series[1].data = data[selectedColumn];\n" +
                    "   myChart.setOption(option, true);\n}\n");

        return text;
    }
}
