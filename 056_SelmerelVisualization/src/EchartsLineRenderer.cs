/*
 * Generates the JavaScript for a multi-series line chart. Category i is drawn from the browser
 * variable data(i+1) against x-axis values from data0, and those arrays must already be defined in
 * the page. After the option object is assigned, a reset-zoom event restoring the full 0–100 range
 * is attached.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Selmerel.Visualization;



namespace Selmerel.Visualization;

//Contains all the rendering specific code to render a Line Graph.
internal class EchartsLineRenderer : EchartsStackPlotRendererBase
{
    public override string SetRestofOptions(PlotPropertiesBase plotProperties)
    {
        var javascriptfiletext = new StringBuilder();
        javascriptfiletext = BuildGraphOptions(javascriptfiletext, plotProperties);
        javascriptfiletext = AssignOptions(javascriptfiletext);
        javascriptfiletext = AssignResetZoomEvent(javascriptfiletext, new ZoomOptions(0, 100));
        return javascriptfiletext.ToString();
    }

    public override StringBuilder BuildGraphOptions(StringBuilder javascriptfiletext,
        PlotPropertiesBase plotPropertiesBase)
    {
        var plotPropertiesL = (LineProperties)plotPropertiesBase;
        javascriptfiletext.Append("option = {\n");
        javascriptfiletext = AddtitleOptions(javascriptfiletext, plotPropertiesL.Title, plotPropertiesL.Subtitle)
            .Append(",\n");
        javascriptfiletext = AddEmptytooltipOptions(javascriptfiletext).Append(",\n");
        // Legend entries are the categories joined with commas, e.g. ["a","b"] gives "a,b".
        // Aggregate throws on an empty list, so at least one category is required.
        var legendscrolldata = plotPropertiesL.CategoriesData.Aggregate((a, b) => a + "," + b);
        javascriptfiletext = AddlegendOptionsBaseWithScrollData(javascriptfiletext, legendscrolldata).Append(",\n");
        javascriptfiletext = AddToolboxOptions(javascriptfiletext, plotPropertiesL).Append(",\n");
        javascriptfiletext = AddDataZoomOptionsHorizontal(javascriptfiletext, new ZoomOptions(0, 100,
                plotPropertiesL.EnableDataZoom,
                plotPropertiesL.FilterZoom, false))
            .Append(",\n");
        // Uses XAxisLabel when it is non-empty; otherwise it falls back to the field name.
        var axislabel = GetXAxisLabel(plotPropertiesL);
        javascriptfiletext = AddXAxisOptionsWithDataVariable(javascriptfiletext,
            new AxisOptions(axislabel, false, false, "data0")).Append(",\n");
        javascriptfiletext = AddYAxisOptionsWithFormat(javascriptfiletext,
            new AxisOptions(GetYAxisLabel(plotPropertiesL), plotPropertiesL.ScaleAxes, false, "")).Append(",\n");
        javascriptfiletext.Append("series:[\n");
        // Each series is followed by a comma, including the last one before "]". The resulting
        // trailing comma is valid in JavaScript.
        for (var i = 0; i < plotPropertiesL.CategoriesData.Count; i++)
        {
            // At 10000 or more rows, average sampling is turned on for every series.
            var IsTooLarge = plotPropertiesL.DataSetCount >= 10000;
            javascriptfiletext = AddLineSeriesWithDataVariable(javascriptfiletext, plotPropertiesL,
                    plotPropertiesL.CategoriesData[i], "data" + (i + 1), IsTooLarge)
                .Append(",\n");
        }

        javascriptfiletext.Append("]\n");
        javascriptfiletext.Append("};\n");
        return javascriptfiletext;
    }

    private string GetXAxisLabel(LineProperties plotPropertiesL)
    {
        var label = !String.IsNullOrEmpty(plotPropertiesL.XAxisLabel)
            ? plotPropertiesL.XAxisLabel
            : plotPropertiesL.XAxisFieldName;
        return label;
    }

    protected StringBuilder AddLineSeriesWithDataVariable(StringBuilder text, LineProperties properties,
        string name, string arrayname, bool IsTooLarge = false)
    {
        // Without IncludeArea, opacity is 0, so the filled area is invisible. Invariant formatting
        // writes 0.5 rather than 0,5.
        var opacity = (properties.IncludeArea ? properties.Opacity : 0.0m).ToString(CultureInfo.InvariantCulture);
        // name and arrayname are written into the script verbatim.
        text.Append($$"""
            {
                name: {{name}},
                type: 'line',
                data: {{arrayname}},
                areaStyle: {
                    opacity: {{opacity}}
                },

            """);
        if (properties.StepLines)
        {
            text.Append("    step: 'middle',\n");
        }

        if (properties.DashedLines)
        {
            text.Append("""
                    lineStyle: {
                        type: 'dashed'
                    },

                """);
        }

        // For large plots, point symbols and animation are switched off.
        if (properties.IsLarge)
        {
            text.Append("    showSymbol: false,\n    animation: false,\n");
        }

        if (IsTooLarge)
        {
            text.Append("    sampling: 'average',\n");
        }

        text.Append("}\n");
        return text;
    }
}
