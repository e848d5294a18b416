/*
 * A histogram variant that draws each bin as a thin spike instead of a full-width bar. It supplies
 * a custom renderItem, a tooltip showing midpoint and frequency, and a single custom series over
 * `data`. Per the tooltip labels, index 2 of each record is the frequency and index 3 is the
 * midpoint.
 */
using System.Text;

namespace Selmerel.Visualization;

internal class EchartsSpikeRenderer: EchartsHistogramRenderer
{
    public override StringBuilder CreateCustomRenderItem(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        // Each spike is a rectangle 2 pixels wide, starting 1 pixel right of the midpoint's x
        // coordinate. Its height comes from the frequency. The size is computed from the bin
        // width, but only its height is used.
        text.Append(
@"
function renderItem(params, api) {
    var yValue = api.value(2);
    var start = api.coord([api.value(3), yValue]);
    var size = api.size([api.value(1) - api.value(0), yValue]);
    var style = api.style();

    return {
        type: 'rect',
        shape: {
            x: start[0] + 1,
            y: start[1],
            width: 2,
            height: size[1]
        },
        style: style
    };
}
"
        );
        return text;
    }
    protected override StringBuilder AddtooltipOptionsHistogram(StringBuilder text)
    {
        text.Append(
        @"tooltip: {     confine: 'true',
    trigger: 'item',
    axisPointer: {
        type: 'cross'
    },
    formatter: function(params) {
        let mid = LimitNumericValues(params.data[3]);
        let frequency = LimitNumericValues(params.data[2]);
        return `Midpoint: ${mid} <br> ${params.marker} Frequency: ${frequency}`;
    }
}");
        return text;
    }

    protected override StringBuilder AddHistogramSeries(StringBuilder text, PlotPropertiesBase plotProperties, string smoothline = "")
    {
        // The x encoding spans fields 0 and 1, and y, the tooltip and the label use field 2.
        text.Append(@$"series: [{{
    name: 'height',
    type: 'custom',
    renderItem: renderItem,
    encode:
    {{
        x:[0, 1],
        y: 2,
        tooltip: 2,
        label: 2
    }},
    data: data
  }}]
");
        return text;
    }
}
