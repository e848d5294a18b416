/*
 * Generates the JavaScript for an ECharts histogram: page variables, a custom renderItem that
 * draws each bin as a rectangle, the option object with a bar series and a midpoint line series,
 * and optionally a window resize handler. SetRestofOptions fixes this order, so the variables and
 * renderItem exist before option refers to them. Each data row is read as [lower bound, upper
 * bound, height, midpoint].
 */
using System;
using System.Linq;
using System.Text;

namespace Selmerel.Visualization
{
    internal class EchartsHistogramRendererDataPrep : EchartsPlotRendererDataPrep
    {
        /// <summary>
        /// Casts to HistogramProperties, so any other properties type throws InvalidCastException
        /// here. The resize handler is appended only when DataPrep is false.
        /// </summary>
        public override string SetRestofOptions(PlotPropertiesBase plotPropertiesBase)
        {
            var text = new StringBuilder();
            var plotProperties = (HistogramProperties)plotPropertiesBase;
            text = AddVariables(text, plotProperties);
            text = CreateCustomRenderItem(text, plotProperties);
            text = BuildGraphOptions(text, plotProperties);
            text = AssignOptions(text);
            if (!DataPrep) text = AssignAxisLabelOnResizeEvent(text);
            return text.ToString();
        }

        /// <summary>
        /// The columns argument is not used; the div always gets the same inline style.
        /// </summary>
        protected override StringBuilder AddUniqueContainerDiv(StringBuilder text, string containerid, int columns = 0)
        {
            text.Append("<div id=\"" + containerid
                                     + "\" style=\"height:130%; border-style: solid; border-width: 5px; border-color: #F4F7F9; min-height: 300px; min-width: 400px; background-color: white;\"></div>\n");
            return text;
        }

        /// <summary>
        /// FormattableString.Invariant makes fractional Min, Max and Height use a period as the
        /// decimal separator whatever the current culture. showSeriesLabel is true only when no
        /// label rotation was requested, which gates the resize handler.
        /// </summary>
        private StringBuilder AddVariables(StringBuilder text, HistogramProperties plotProperties)
        {
            var showAxisLabel = plotProperties.IsLarge ? "false" : "true";
            var showSeriesLabel = plotProperties.AxisLabelRotation == 0 ? "true" : "false";
            text.Append(FormattableString.Invariant($"var min = {plotProperties.Min};\n"));
            text.Append(FormattableString.Invariant($"var max = {plotProperties.Max};\n"));
            text.Append(FormattableString.Invariant($"var interval = {plotProperties.Height};\n"));
            text.Append($"var showAxisLabel = {showAxisLabel};\n");
            text.Append($"var showSeriesLabel = {showSeriesLabel};\n");
            text.Append($"var rotateAxisLabel = {plotProperties.AxisLabelRotation};\n");
            return text;
        }

        public override StringBuilder CreateCustomRenderItem(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
        {
            // Shifting x by 1 and shrinking the width by 2 leaves a 2 px gap between neighbouring
            // bins; a bin spanning 100 px is drawn 98 px wide.
            text.Append(@"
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
            text = AddtitleOptions(text, "Data Distribution", plotProperties.Subtitle).Append(",\n");
            text = AddtooltipOptionsHistogram(text).Append(",\n");
            // IsNullOrWhiteSpace already covers null and empty, so the note is added only when it
            // has visible text.
            if (!string.IsNullOrEmpty(plotProperties.Note) && !string.IsNullOrWhiteSpace(plotProperties.Note)) text = AddNoteGraphic(text, plotProperties.Note, plotProperties.Title).Append(",\n");
            var showAxisLabel = plotProperties.plotType == PlotType.Spike ? "false" : "true";
            text = AddXAxisOptionsWithInterval(text, new AxisOptions(plotProperties.XAxisLabel, false), showAxisLabel).Append(",\n");
            text = AddYAxisOptionsBaseWithFormat(text, new AxisOptions(plotProperties.YAxisLabel, false, plotProperties.IsInverted)).Append(",\n");
            var smoothline = plotProperties.DataType == MappedDataType.Continuous ? "true" : "";
            var showLabels = plotProperties.ShowDataLabels ? "true" : "false";
            text = AddHistogramSeries(text, showLabels, smoothline);
            text.Append("};\n");
            return text;
        }
        protected virtual StringBuilder AddtooltipOptionsHistogram(StringBuilder text)
        {
            // Values are rounded to two decimals; Number.EPSILON is added to midpoint and height
            // so a value like 1.005, stored slightly low, rounds to 1.01.
            text.Append(@"tooltip: {
    confine: 'true',
    trigger: 'item',
    axisPointer: {
        type: 'cross'
    },
    formatter: function(params){
        let mid = Math.round((params.data[3] + Number.EPSILON) * 100) / 100;
        let height = Math.round((params.data[2] + Number.EPSILON) * 100) / 100;
        let lower = Math.round((params.data[0]) * 100) / 100;
        let upper = Math.round((params.data[1]) * 100) / 100;
        return `Midpoint: ${mid} <br> ${params.marker} Height: ${height} <br> Lower Bound: ${lower} <br> Upper Bound: ${upper}`;
    }}");
            return text;
        }
        /// <summary>
        /// Both series read the global data array: the custom series spans columns 0 and 1 on x
        /// with height on y, and the line joins midpoints (column 3) at their heights. Zero-height
        /// bins get an empty label. The list ends without a comma because BuildGraphOptions closes
        /// the option next.
        /// </summary>
        protected virtual StringBuilder AddHistogramSeries(StringBuilder text, string showLabels, string smoothline = "")
        {
            text.Append(@"series: [{
    name: 'height',
    type: 'custom',
    color: '#3895D3',
    renderItem: renderItem,
    label:    {
        show: " + showLabels + @",
        position: 'insideTop',
        formatter: function(param) {
              return param.data[[2]] == 0 ? '': param.data[[2]];
        }
    },
    barMaxWidth: '50px',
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
            text.Append($@"  {{
    name: 'height',
    type: 'line',
    smooth: '{smoothline}',
    color: ['rgb(39, 172, 225)'],
    encode: {{
        x: 3,
        y: 2,
        tooltip: 2,
    }},
    data: data,
  }}]
");

            return text;
        }
        /// <summary>
        /// Below 1400 px window width the x-axis labels rotate 45 degrees, otherwise 0; passing
        /// true to setOption replaces the option instead of merging.
        /// </summary>
        private StringBuilder AssignAxisLabelOnResizeEvent(StringBuilder text)
        {
            text.Append(@"$(window).resize(function() {
    if(myChart != null && myChart != undefined) {
        if (showSeriesLabel){
            if (window.innerWidth < 1400)
                option.xAxis.axisLabel.rotate = 45;
            else
                option.xAxis.axisLabel.rotate = 0;
            myChart.setOption(option, true);
        }
    }
});
");
            return text;
        }
    }
}
