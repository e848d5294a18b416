/*
 * Generates the JavaScript for a histogram chart on the echarts plot base. SetRestofOptions emits
 * it in a fixed order: global variables, the renderItem drawing function, the `option` object,
 * then the assignment call. The option object reads those variables and that function, so they
 * have to come first. Each data row is read positionally as [lower bound, upper bound, height,
 * midpoint]. Bars use columns 0–2, while the tooltip and the overlaid line also use column 3.
 */
using System.Text;
using Selmerel.Visualization;

namespace Selmerel.Visualization;

internal class EchartsHistogramRenderer : EchartsPlotRenderer
{
    public override string SetRestofOptions(PlotPropertiesBase plotPropertiesBase)
    {
        var javascriptfiletext = new StringBuilder();
        var plotProperties = (HistogramProperties)plotPropertiesBase;
        // Variables are written before the option object because the option refers to
        // showSeriesLabel and renderItem by name when it runs.
        javascriptfiletext = AddVariables(javascriptfiletext, plotProperties);
        javascriptfiletext = CreateCustomRenderItem(javascriptfiletext, plotProperties);
        javascriptfiletext = BuildGraphOptions(javascriptfiletext, plotProperties);
        javascriptfiletext = AssignOptions(javascriptfiletext);
        return javascriptfiletext.ToString();
    }

    protected virtual StringBuilder AddVariables(StringBuilder text, HistogramProperties plotProperties)
    {
        // Axis labels are hidden for large plots. Series labels are shown only when
        // AxisLabelRotation is 0, so any rotation turns the bar value labels off.
        var show = plotProperties.IsLarge ? "false" : "true";
        var rotate = plotProperties.AxisLabelRotation == 0 ? "true" : "false";
        // Invariant formatting keeps decimals as "2.5" rather than "2,5" under other cultures,
        // which would break the script syntax.
        text.Append(FormattableString.Invariant($"var min = {plotProperties.Min};\n"));
        text.Append(FormattableString.Invariant($"var max = {plotProperties.Max};\n"));
        text.Append(FormattableString.Invariant($"var interval = {plotProperties.Height};\n"));
        text.Append($"var showAxisLabel = {show};\n");
        text.Append($"var showSeriesLabel = {rotate};\n");
        text.Append($"var rotateAxisLabel = {plotProperties.AxisLabelRotation};\n");
        // Computed in the browser. It expects a global `data` array of rows and a
        // LimitNumericValues function to be defined earlier in the page; the result is the longest
        // formatted value length over all cells.
        text.Append("var padding = Math.max(...data.flat().map(dat => LimitNumericValues(dat).length));\n");
        return text;
    }

    public override StringBuilder CreateCustomRenderItem(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        // Each bar spans from api.value(0) to api.value(1) at height api.value(2). It is inset 1px
        // on each side, leaving a 2px gap between adjacent bars: a 10–20 bin mapped to 40px is
        // drawn 38px wide, starting 1px in.
        text.Append(
            @"
function renderItem(params, api) {
    var yValue = api.value(2);
    var start = api.coord([api.value(0), yValue]);
    var size = api.size([api.value(1) - api.value(0), yValue]);
    var style = api.style();

    return {
        type: 'rect',
        shape: {
            x: start[0] + 1,
            y: start[1],
            width: size[0] - 2,
            height: size[1]
        },
        style: style
    };
}
");
        return text;
    }

    public override StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        var plotProperties = (HistogramProperties)plotPropertiesBase;
        text.Append("option = {\n");
        // Every section is followed by ",\n" because the sections are properties of one object
        // literal. AddLegendOptions appends no comma here, so an override that emits a legend must
        // include its own.
        text = AddtitleOptions(text, plotProperties.Title, plotProperties.Subtitle).Append(",\n");
        text = AddLegendOptions(text, plotProperties);
        text = AddtooltipOptionsHistogram(text).Append(",\n");
        text = AddToolboxOptions(text, plotProperties).Append(",\n");
        // The note graphic is added only when Note has visible text.
        if (!string.IsNullOrEmpty(plotProperties.Note) && !string.IsNullOrWhiteSpace(plotProperties.Note))
        {
            text = AddNoteGraphic(text, plotProperties.Note, plotProperties.Title).Append(",\n");
        }

        // Spike plots hide the x-axis labels.
        var ShowLabel = plotProperties.plotType == PlotType.Spike ? "false" : "true";
        text = AddXAxisOptionsWithInterval(text, new AxisOptions(plotProperties.DataFieldName, false, false, ""),
            ShowLabel).Append(",\n");
        text = AddYAxisOptionsBaseWithFormat(text,
            new AxisOptions("Frequency Density", false, plotProperties.IsInverted, "")).Append(",\n");
        int zoomStart, zoomEnd;
        // Plots with 10000 or more rows open zoomed to the middle half, 25% to 75%; smaller ones
        // open fully shown. For example, 12000 rows gives 25–75.
        if (plotProperties.DataSetCount < 10000)
        {
            zoomStart = 0;
            zoomEnd = 100;
        }
        else
        {
            zoomStart = 25;
            zoomEnd = 75;
        }

        text = AddDataZoomOptionsBar(text,
                new ZoomOptions(zoomStart, zoomEnd, plotProperties.EnableDataZoom, false, false))
            .Append(",\n");
        // Continuous data yields the string "true" for the line's smooth setting; any other type
        // yields an empty string.
        var smoothlineString = plotProperties.DataType == MappedDataType.Continuous ? "true" : "";
        text = AddHistogramSeries(text, plotProperties, smoothlineString);
        text.Append("};\n");
        return text;
    }

    protected virtual StringBuilder AddtooltipOptionsHistogram(StringBuilder text)
    {
        // The formatter reads the row positionally: index 3 midpoint, 2 height, 0 lower, 1 upper,
        // each passed through LimitNumericValues.
        text.Append(
            @"tooltip: {
    confine: 'true',
    trigger: 'item',
    axisPointer: {
        type: 'cross'
    },
    formatter: function(params){
        let mid = LimitNumericValues(params.data[3]);
        let height = LimitNumericValues(params.data[2]);
        let lower = LimitNumericValues(params.data[0])
        let upper = LimitNumericValues(params.data[1]);
        return `Midpoint: ${mid} <br> ${params.marker} Height: ${height} <br> Lower Bound: ${lower} <br> Upper Bound: ${upper}`;
    }}");
        return text;
    }

    protected virtual StringBuilder AddHistogramSeries(StringBuilder text, PlotPropertiesBase plotProperties,
        string smoothline = "")
    {
        // Two series share the same data. The custom series draws the bars, spanning x columns 0–1
        // with y column 2, and the line series joins the midpoints (column 3) at each bar height.
        // The text ends with "}]", and BuildGraphOptions closes the object afterwards.
        text.Append(
            @"series: [{
    name: 'height',
    type: 'custom',
    renderItem: renderItem,
    label:    {
        show: showSeriesLabel,
        position: 'insideTop'
    },
    encode:
    {
        x:[0, 1],
        y: 2,
        tooltip: 2,
        label: 2
    },
    data: data
  },
");
        text.Append($$"""
                {
                  name: 'height',
                  type: 'line',
                  smooth: '{{smoothline}}',
                  color: ['rgb(0, 0, 255)'],
                  encode: {
                      x: 3,
                      y: 2,
                      tooltip: 2,
                  },
                  data: data,
                }]

              """);
        return text;
    }

    private StringBuilder AddToolboxOptions(StringBuilder text, PlotPropertiesBase plotProperties)
    {
        text.Append("toolbox: {\n    feature: {\n");
        // The reset-zoom button is added only when zoom is enabled; otherwise the feature block
        // stays empty.
        text = plotProperties.EnableDataZoom ? AddResetZoomToolbox(text).Append(",\n") : text;
        text.Append("    },\n    left: 15,\n    top: 5\n}\n");
        return text;
    }

    /// <summary>
    /// Emits nothing by default and adds no separator.
    /// </summary>
    protected virtual StringBuilder AddLegendOptions(StringBuilder text, PlotPropertiesBase plotProperties)
    {
        return text;
    }
}
