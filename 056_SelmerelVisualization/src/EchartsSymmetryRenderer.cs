/*
 * Builds an ECharts symmetry plot: a scatter of the `data` points plus a reference line on which y
 * equals x. SetRestofOptions first emits the `linedata` variable derived from `data`, then the
 * option object and its assignment, then a reset-zoom handler. The handler's window depends on the
 * number of data sets.
 */
using System.Text;

namespace Selmerel.Visualization;

internal class EchartsSymmetryRenderer : EchartsPlotRenderer
{
    public override string SetRestofOptions(PlotPropertiesBase plotPropertiesBase)
    {
        var text = new StringBuilder();
        var plotProperties = (SymmetryProperties)plotPropertiesBase;
        // `linedata` must be defined before `option` because the reference series names it.
        text = this.AddVariables(text);
        text = BuildGraphOptions(text, plotProperties);
        text = AssignOptions(text);
        // q and s become the start and end of the reset-zoom window.
        var q = 0;
        var s = 0;
        // Below 10000 data sets, the reset shows the full 0–100 range. At 10000 or more, it shows
        // the 40–60 window, the middle fifth.
        if (plotProperties.DataSetCount < 10000)
        {
            q = 0;
            s = 100;
        }
        else
        {
            q = 40;
            s = 60;
        }
        text = AssignResetZoomEvent(text, new ZoomOptions(q, s));
        return text.ToString();
    }
    
    private StringBuilder AddVariables(StringBuilder text)
    {
        // Each point [x, y] maps to [x, x], which puts the line on the diagonal.
        text.Append(
@"var linedata = data.map(function(d){
   return [d[0], d[0]];
});
"
        );
        return text;
    }

    public override StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        var plotProperties = (SymmetryProperties)plotPropertiesBase;
        text.Append("option = {\n");
        text = AddtitleOptions(text, plotProperties.Title, plotProperties.Subtitle).Append(",\n");
        text = AddtooltipOptionsSymmetry(text).Append(",\n");
        text = AddXAxisOptions(text, new AxisOptions(plotProperties.XAxisLabel, false)).Append(",\n");
        // The y axis can be inverted through IsInverted; the x axis is never scaled.
        text = AddYAxisOptionsWithFormat(
            text, 
            new AxisOptions(plotProperties.YAxisLabel, plotProperties.ScaleAxes, plotProperties.IsInverted)
        ).Append(",\n");
        text = AddToolboxOptions(text, plotProperties).Append(",\n");
        if(!String.IsNullOrEmpty(plotProperties.Note) && !String.IsNullOrWhiteSpace(plotProperties.Note))
        {
            text = AddNoteGraphic(text, plotProperties.Note, plotProperties.Title).Append(",\n");
        }
        text = AddSymmetrySeries(text, plotProperties);
        text.Append("};\n");
        return text;
    }

    protected StringBuilder AddtooltipOptionsSymmetry(StringBuilder text)
    {
        // Each coordinate is rounded to two decimals. Adding Number.EPSILON before scaling helps
        // values such as 1.005 round up to 1.01.
        text.Append(
            @"tooltip: {     confine: 'true',
    trigger: 'item',
    axisPointer: {
        type: 'cross'
    },
    formatter: function(params){
        dat = params.value.map(d => Math.round((d + Number.EPSILON) * 100) / 100);
        return `${params.seriesName} <br> ${params.marker} x: ${dat[0]}, y: ${dat[1]}`;
    }}"
        );
        return text;
    }

    private StringBuilder AddSymmetrySeries(StringBuilder text, SymmetryProperties plotProperties)
    {
        text.Append("series:[\n");
        // The first series is "Data Points" read from `data`; the second is "Reference Line" read
        // from `linedata`.
        text = AddScatterSeriesBase(text, "Data Points", "data").Append(",\n");
        text = AddLineSeriesBase(text, "Reference Line", "linedata");
        text.Append("]\n");
        return text;
    }

    /// <summary>
    /// The reset-zoom button is included only when EnableDataZoom is set.
    /// </summary>
    private StringBuilder AddToolboxOptions(StringBuilder text, PlotPropertiesBase plotProperties)
    {
        text.Append("toolbox: {\n    feature: {\n");
        text = plotProperties.EnableDataZoom ? AddResetZoomToolbox(text).Append(",\n") : text;
        text.Append("    },\n    left: 15,\n    top: 5\n}\n");
        return text;
    }
}
