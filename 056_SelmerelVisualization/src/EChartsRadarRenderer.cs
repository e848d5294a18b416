/*
 * Builds the JavaScript `option` object for an ECharts radar chart as one string. SetRestofOptions
 * casts the properties to RadarProperties, has BuildGraphOptions append the title, tooltip,
 * legend, optional note, radar indicator block and a single series, and then appends
 * AssignOptions. The script reads a browser-side `data` array whose records carry `name`, `max`
 * and `values`. Each record becomes one radar axis, and each entry in Dimensions becomes one
 * polygon. Dimensions is emptied once building ends.
 */
using System.Text;
using System.Text.Json;

namespace Selmerel.Visualization;

internal class EchartsRadarRenderer : EchartsPlotRenderer
{
    public override string SetRestofOptions(PlotPropertiesBase plotPropertiesBase)
    {
        var text = new StringBuilder();
        // The cast throws InvalidCastException for any other properties type.
        var radarProperties = (RadarProperties) plotPropertiesBase;
        text = BuildGraphOptions(text, radarProperties);
        text = AssignOptions(text);
        return text.ToString();
    }
    
    public override StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        var plotProperties = (RadarProperties) plotPropertiesBase;
        
        text.Append("option = {\n");
        text = AddtitleOptions(text, plotProperties.Title, plotProperties.Subtitle).Append(",\n");
        text = AddtooltipOptionsBase(text).Append(",\n");
        // Each dimension is JSON-serialized, so names containing quotes still become valid
        // JavaScript string literals in the legend list.
        text = AddlegendOptionsScroll(text, String.Join(",", plotProperties.Dimensions.Select(d => JsonSerializer.Serialize(d)))).Append(",\n");
        // The note graphic is added only when Note contains some non-whitespace text.
        if(!String.IsNullOrEmpty(plotProperties.Note) && !String.IsNullOrWhiteSpace(plotProperties.Note))
        {
            text = AddNoteGraphic(text, plotProperties.Note, plotProperties.Title).Append(",\n");
        }
        text = AddRadarOptions(text).Append(",\n");
        text.Append("series:[\n");
        text = AddRadarSeries(text, plotProperties).Append(",\n");
        text.Append("    ]\n");
        text.Append("};\n");
        // Replacing Dimensions with an empty list means a second build with the same properties
        // emits an empty legend and no polygons.
        plotProperties.Dimensions = new List<string>();
        return text;
    }
    
    private StringBuilder AddRadarOptions(StringBuilder text)
    {
        // The indicators are computed in the browser: every `data` record becomes one axis, named
        // by `name` and bounded by `max`.
        text.Append( 
        @"radar: {
    name: {
        textStyle: {
            color: '#fff',
            backgroundColor: '#999',
            borderRadius: 3,
            padding: [3, 5]
        }
    },
    indicator: data.map(function(dat) {
        return {name: dat.name, max: dat.max}
    })
}"
        );
        return text;
    }

    private StringBuilder AddRadarSeries(StringBuilder text, RadarProperties plotProperties)
    {
        // With IncludeArea off, the opacity is 0, so no fill is drawn. The invariant culture
        // writes 0.5 as "0.5" rather than "0,5", which would break the JavaScript.
        var opacity = plotProperties.IncludeArea ? plotProperties.Opacity: 0;
        text.Append($@"{{
    name: 'Radar',
    type: 'radar',
    areaStyle: {{
        opacity: {opacity.ToString(System.Globalization.CultureInfo.InvariantCulture)},
    }},
    data: [
");
        for (int i = 0; i < plotProperties.Dimensions.Count; i++)
        {
            // Polygon i takes the i-th value from every record. For example, Dimensions ["A","B"]
            // gives two entries: values[0] named "A" and values[1] named "B".
            text.Append($"        {{ value: data.map(dat => dat.values[{i}]), name: {JsonSerializer.Serialize(plotProperties.Dimensions[i])} }},\n");
        }
        text.Append("    ]\n}");

        return text;
    }
}
