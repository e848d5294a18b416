/*
 * Renders a frequency polygon by overriding three parts of the histogram renderer: the custom
 * render function, the tooltip and the series. Each data row is read by position, with the bin
 * range in columns 0 and 1, the frequency in column 2 and the bin midpoint in column 3. The line
 * series plots midpoint against frequency, and the tooltip shows those same two columns.
 */
using System.Text;

namespace Selmerel.Visualization;

internal class EchartsFrequencyPolygonRenderer : EchartsHistogramRenderer
{
    public override StringBuilder CreateCustomRenderItem(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        // Draws each row as a rectangle from the bin start to the bin end at the row's frequency,
        // inset by one pixel on each side so neighbouring bars do not touch.
        text.Append("\nfunction renderItem(params, api) {\n    var yValue = api.value(2);\n    var start = api.coord([api.value(0), yValue]);\n    var size = api.size([api.value(1) - api.value(0), yValue]);\n    var style = api.style();\n\n    return {\n        type: 'rect',\n        shape: {\n            x: start[0] + 1,\n            y: start[1],\n            width: size[0] - 2,\n            height: size[1]\n        },\n        style: style\n    };\n}\n");
        return text;
    }

    protected override StringBuilder AddtooltipOptionsHistogram(StringBuilder text)
    {
        // The tooltip formatter passes both values through LimitNumericValues, which must be
        // defined in the page script.
        text.Append("tooltip: {\n    confine: 'true',\n    trigger: 'axis',\n    axisPointer: {\n        type: 'cross'\n    },\n    formatter: function(params){\n        let mid = LimitNumericValues(params[0].data[3]);\n        let frequency = LimitNumericValues(params[0].data[2]);\n        return `Midpoint: ${mid} <br> ${params[0].marker} Frequency: ${frequency}`;\n    }}");
        return text;
    }

    protected override StringBuilder AddHistogramSeries(StringBuilder text, PlotPropertiesBase plotProperties, string smoothline = "")
    {
        text.Append("series: [{\n" +
                    "    name: 'frequency',\n" +
                    "    type: 'line',\n" +
                        "    smooth: '" + smoothline + "',\n" +
                    "    color: ['rgb(0, 0, 255)'],\n" +
                    "    encode: {\n" +
                    "        x: 3,\n" +
                    "        y: 2,\n" +
                    "        tooltip: 2,\n" +
                    "        label: 2,\n" +
                    "    },\n" +
                    "    data: data,\n" +
                    "  }]\n");
        return text;
    }

}
