/*
 * Builds the ECharts option script for an autocorrelation bar chart. BuildGraphOptions writes the
 * title, an empty tooltip, horizontal data zoom, a numbered category x axis, a plain y axis and
 * one bar series, in that order, with ",\n" between entries. The bar series reads a script
 * variable named data and, for centered correlation plots, carries the significance mark lines
 * built by AddMarkLine.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Visualization
{
    internal class EchartsAutocorrelationPlotRenderer : EchartsPlotRenderer
    {
        public override StringBuilder BuildGraphOptions(StringBuilder javascriptfiletext, PlotPropertiesBase plotPropertiesBase)
        {
            var plotPropertiesS = (AutocorrelationPlotProperties) plotPropertiesBase;
            javascriptfiletext.Append("option = {\n");
            javascriptfiletext = AddtitleOptions(javascriptfiletext, plotPropertiesS.Title, plotPropertiesS.Subtitle).Append(",\n");
            javascriptfiletext = AddEmptytooltipOptions(javascriptfiletext).Append(",\n");
            javascriptfiletext = this.AddDataZoomOptionsHorizontal(javascriptfiletext, new ZoomOptions(0, 100, plotPropertiesS.EnableDataZoom, plotPropertiesS.FilterZoom, false)).Append(",\n");
            var lines = plotPropertiesS.DataSetCount - 1;
            // The decrement and the later += 1 cancel, so Range yields DataSetCount labels from
            // zero: a count of 4 gives "[0,1,2,3]". A count of zero gives Aggregate an empty
            // sequence, and it throws InvalidOperationException.
            string numbers = Enumerable.Range(0,lines+=1).Select(x => x.ToString()).Aggregate((a, b) => a + "," + b);
            javascriptfiletext = AddXAxisOptionsWithDataBase(javascriptfiletext, "[" + numbers + "]", plotPropertiesS.XAxisLabel).Append(",\n");
            javascriptfiletext = AddYAxisOptionsBase(javascriptfiletext, new AxisOptions("", false, false, "")).Append(",\n");
            javascriptfiletext.Append("series:[\n");
            javascriptfiletext = AddBarSeries(javascriptfiletext, plotPropertiesS).Append(",\n");
            javascriptfiletext.Append("]\n");
            javascriptfiletext.Append("};\n");
            return javascriptfiletext;
        }

        private StringBuilder AddBarSeries(StringBuilder text, AutocorrelationPlotProperties plotProperties)
        {
            text.Append(@$"{{
    data: data,
    type: 'bar',
    barWidth: 2,
    {AddMarkLine(plotProperties)}}}
");

            return text;
        }

        private string AddMarkLine(AutocorrelationPlotProperties plotProperties)
        {
            // Covariance plots and uncentered series get no bounds, so an empty string is spliced
            // into the series literal.
            if (plotProperties.AutocorrelationType == AutocorrelationType.covariance || !plotProperties.IsCenteredAroundMean)
                return string.Empty;
            // The two mark-line points are +Significance and -Significance in the invariant
            // culture, so 0.05 becomes "yAxis: 0.05" and "yAxis: -0.05" under any locale.
            return
            Strings.MarkLine +
            Strings.SilentTruen +
            Strings.Symbolnonen +
            Strings.LineStyle +
            Strings.Color00fn + @"        },
" + Strings.Data1 + $@"            yAxis: {plotProperties.Significance.ToString(CultureInfo.InvariantCulture)}
        }},{{
" + $@"            yAxis: {(-plotProperties.Significance).ToString(CultureInfo.InvariantCulture)}
        }}]
    }}
";
        }
    }
}
