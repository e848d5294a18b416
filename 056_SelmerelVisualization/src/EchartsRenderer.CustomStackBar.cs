/*
 * Generates the JavaScript for an ECharts stacked bar chart in which every category has its own
 * series. The series read data from script variables named data1 to dataN, and the axis built with
 * data0 supplies the categories. SetRestofOptions emits the variables, the option object, the
 * assignment to the chart and a zoom-reset handler, in that order. The orientation setting swaps
 * which axis carries data0 and which carries the formatted values. A label toggle is overridden
 * here so that it updates every series, not just the first.
 */
using System.Text;
using System.Text.Json;

namespace Selmerel.Visualization;

internal class EchartsCustomStackBarRenderer : EchartsStackPlotRendererBase
{
    public override string SetRestofOptions(PlotPropertiesBase plotProperties)
    {
        var text = new StringBuilder();
        var plotProperties1 = (CustomStackBarProperties)plotProperties;
        text = AddVariables(text, plotProperties1);
        text = BuildGraphOptions(text, plotProperties);
        text = AssignOptions(text);
        text = AssignResetZoomEvent(text, new ZoomOptions(0, 100));
        return text.ToString();
    }

    public override StringBuilder BuildGraphOptions(StringBuilder javascriptfiletext, PlotPropertiesBase plotPropertiesBase)
    {
        var plotProperties = (CustomStackBarProperties)plotPropertiesBase;
        javascriptfiletext.Append("option = {\n");
        javascriptfiletext = AddtitleOptions(javascriptfiletext, plotProperties.Title, plotProperties.Subtitle).Append(",\n");
        javascriptfiletext = AddEmptytooltipOptions(javascriptfiletext).Append(",\n");
        javascriptfiletext = AddlegendOptionsBaseWithScroll(javascriptfiletext).Append(",\n");
        javascriptfiletext = AddToolboxOptions(javascriptfiletext, plotProperties).Append(",\n");
        var numericAxisLabel = GetNumericAxisLabel(plotProperties);
        if (plotProperties.HorizontalBars == false)
        {
            javascriptfiletext = AddDataZoomOptionsHorizontal(javascriptfiletext, new ZoomOptions(0, 100, plotProperties.EnableDataZoom, plotProperties.FilterZoom, false)).Append(",\n");
            javascriptfiletext = AddXAxisOptionsWithDataVariable(javascriptfiletext, new AxisOptions(numericAxisLabel, false, false, "data0")).Append(",\n");
            javascriptfiletext = AddYAxisOptionsWithFormat(javascriptfiletext, new AxisOptions(GetYAxisLabel(plotProperties), plotProperties.ScaleAxes, false, "")).Append(",\n");
        }
        else
        {
            javascriptfiletext = AddDataZoomOptionsVerticalStackBar(javascriptfiletext, new ZoomOptions(0, 100, plotProperties.EnableDataZoom, plotProperties.FilterZoom, false)).Append(",\n");
            javascriptfiletext = AddYAxisOptionsWithDataVariable(javascriptfiletext, new AxisOptions(numericAxisLabel, false, false, "data0")).Append(",\n");
            javascriptfiletext = AddXAxisOptionsWithFormat(javascriptfiletext, new AxisOptions(GetXAxisLabel(plotProperties), plotProperties.ScaleAxes, false, "")).Append(",\n");
        }
        javascriptfiletext.Append("series:[\n");
        // Series index i uses data variable i + 1, because data0 is taken by the axis.
        // CategoriesData therefore sets both the number of series and the names of the data
        // variables.
        for (int index = 0; index < plotProperties.CategoriesData.Count; index++)
        {
            javascriptfiletext = AddSeries(javascriptfiletext, plotProperties.CategoriesData[index], $"data{index + 1}").Append(",\n");
        }
        javascriptfiletext.Append("]\n");
        javascriptfiletext.Append("};\n");
        return javascriptfiletext;
    }

    /// <summary>
    /// Uses the user's label for the axis fed by data0, falling back to DataFieldName when that
    /// label is empty.
    /// </summary>
    static string GetNumericAxisLabel(CustomStackBarProperties plotProperties)
    {
        var label = !plotProperties.HorizontalBars
            ? plotProperties.YAxisLabel
            : plotProperties.XAxisLabel;

        return !string.IsNullOrEmpty(label) ? label : plotProperties.DataFieldName;
    }

    /// <summary>
    /// Without an explicit x-axis label, the axis in the horizontal layout is named "Series".
    /// </summary>
    string GetXAxisLabel(CustomStackBarProperties plotPropertiesL)
    {
        if (!string.IsNullOrEmpty(plotPropertiesL.XAxisLabel))
            return plotPropertiesL.XAxisLabel;
        
        return "Series";
    }

    string GetCategoricalAxisLabel(CustomStackBarProperties plotProperties)
    {
        if (!plotProperties.HorizontalBars) 
        return plotProperties.XAxisLabel;
        
        return plotProperties.YAxisLabel;
    }

    /// <summary>
    /// name must have at least two characters for the slice to work. All series share the stack
    /// 'total', so they pile into one bar per category.
    /// </summary>
    protected StringBuilder AddSeries(StringBuilder text, string name, string data)
    {
        // name comes wrapped in double quotes (CustomStackBarPlotProcessor); the quotes are
        // dropped and the name itself is encoded.
        text.Append(
            "{\n" +
            "    name: " + ToJsString(name[1..^1]) + ",\n" +
            "    type: 'bar',\n" +
            "    stack: 'total',\n" +
            "    label: {\n" +
            "        show: showLabels\n" +
            "    },\n" +
            "    emphasis: {\n" +
            "        focus: 'series'\n" +
            "    },\n" +
            "  data: " + data + "\n" +
            "}\n");
        return text;
    }

    StringBuilder AddVariables(StringBuilder text, CustomStackBarProperties plotProperties)
    {
        var axisLabel = GetCategoricalAxisLabel(plotProperties);

        text.Append("var depth = 0;\n");
        // The shared script variables are declared here. showLabels is changed later by
        // TogglePlotLabels.
        text.Append("var data = data;\n");
        text.Append($"const horizontalBars = {plotProperties.HorizontalBars.ToString().ToLower()};\n");
        text.Append($"var showLabels = {plotProperties.ShowLabelsInside.ToString().ToLower()};\n");
        text.Append($"const labelDegree = {plotProperties.LabelRotation};\n");
        // The categorical-axis label is written as a JSON string, and null becomes an empty
        // string.
        text.Append($"const xAxisLabel = {ToJsString(axisLabel)};");

        return text;
    }

    /// <summary>
    /// The new label state is the opposite of what the live chart shows for series 0, and it is
    /// applied to every series. The snapshot is updated as well so that PreserveOptions, which
    /// restores labels from it, does not undo the toggle.
    /// </summary>
    protected override StringBuilder AddTogglePlotLabels(StringBuilder text)
    {
        text.Append(
            "function TogglePlotLabels(){\n" +
            "   showLabels = !showLabels;\n" +
            "   let show = !myChart.getOption().series[0].label.show;\n" +
            "   let current_options = myChart.getOption();\n" +
            "   for (i = 0; i < option.series.length; i++) {\n" +
            "       current_options.series[i].label.show = option.series[i].label.show = show;\n" +
            "   }\n" +
            "   myChart.setOption(option, true);\n" +
            "   PreserveOptions(current_options);\n" +
            "}\n");
        return text;

    }

    /// <summary>
    /// Returns a quoted, escaped JavaScript string literal. Null is written as an empty string.
    /// </summary>
    private static string ToJsString(string value) =>
        JsonSerializer.Serialize(value ?? string.Empty);
}
