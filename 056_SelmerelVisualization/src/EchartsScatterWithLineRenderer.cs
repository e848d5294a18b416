/*
 * A scatter variant that always plots three series: the scatter points, a dashed line series named
 * "Identity" and the regression line. It inherits the data0/data1 array naming, record quoting and
 * JavaScript helpers from the scatter renderer. Because the regression line is always added last,
 * the inherited SetRegressionType still finds it.
 */
using Selmerel.Core;
using System.Text;
using System.Text.Json;

namespace Selmerel.Visualization;

internal class EchartsScatterWithLineRenderer : EchartsScatterRenderer
{
    /// <summary>
    /// Mirrors AddScatterSeries but emits a 'line' series with symbols hidden and a dashed line of
    /// width 2.
    /// </summary>
    public StringBuilder AddLineSeries(StringBuilder text, ScatterProperties plotProperties, string varname = "data", string name = "'scatter'")
    {
        text.Append("{\n" +
                    "name: " + JsonSerializer.Serialize(name) + ",\n" +
                    "type: 'line',\n" +
                    "showSymbol: false,\n" +
                    $"symbol: '{plotProperties.PlotSymbol}',\n" +
                    "lineStyle: { \n" +
                    "type: 'dashed', \n" +
                    "width: 2 \n" +
                    "}, \n"
        );
        // The size settings follow the scatter rules: IsLarge gives a fixed size of 5, and
        // otherwise IncludeSize reads data[2].
        if (plotProperties.IsLarge)
        {
            text.Append("symbolSize: 5,\n");
        }else if(plotProperties.IncludeSize && !plotProperties.IsLarge){
            text.Append("symbolSize: function (data) {\n"+
                            "return data[2];},\n");
        }
        text.Append($"data: {varname}\n");
        if (plotProperties.IsLarge)
        {
            text.Append(",large: true,\nlargeThreshold: 2000\n");
        }
        text.Append("}\n");
        return text;
    }
    
    public override StringBuilder BuildGraphOptions(StringBuilder javascriptfiletext, PlotPropertiesBase plotPropertiesBase)
    {
        var plotPropertiesS = (ScatterProperties)plotPropertiesBase;
        
        // Add Regression Options first because we need the scatter points to perform this function
        javascriptfiletext = InitializeRegressionOptions(javascriptfiletext, plotPropertiesS.TrendLineType.ToString().ToLower());

        // Unlike the base build, the trend line here is unconditional, so the regression options
        // are always written before `option`.
        javascriptfiletext.Append("option = {\n");
        javascriptfiletext = AddtitleOptions(javascriptfiletext, plotPropertiesS.Title, plotPropertiesS.Subtitle).Append(",\n");
        // The full tooltip is used even when IsLarge is set.
        javascriptfiletext = AddtooltipOptions(javascriptfiletext).Append(",\n");
        if(!String.IsNullOrEmpty(plotPropertiesS.Note) && !String.IsNullOrWhiteSpace(plotPropertiesS.Note))
        {
            javascriptfiletext = AddNoteGraphic(javascriptfiletext, plotPropertiesS.Note, plotPropertiesS.Title).Append(",\n");
        }
        javascriptfiletext = AddDataZoomOptionsHorizontal(
            javascriptfiletext,
            new ZoomOptions(0, 100, plotPropertiesS.EnableDataZoom, plotPropertiesS.FilterZoom, true)
        ).Append(",\n");
        string xLabel = GetXAxisLabel(plotPropertiesS);
        javascriptfiletext = AddXAxisOptionsScatter(javascriptfiletext, new AxisOptions(xLabel, plotPropertiesS.ScaleAxes)).Append(",\n");
        string yLabel = GetYAxisLabel(plotPropertiesS);
        javascriptfiletext = AddYAxisOptionsScatterWithFormat(javascriptfiletext, new AxisOptions(yLabel, plotPropertiesS.ScaleAxes)).Append(",\n");
        javascriptfiletext.Append("series:[\n");

        // Scatter Properties to be Added
        var datasetCounter = plotPropertiesS.IncludeCategories ? 1 : 0;
        // The series is named after the first category, or after the y-axis label when there are
        // none.
        var plotColumnName = plotPropertiesS.CategoriesData.Any() ? plotPropertiesS.CategoriesData[0].UnEscapeString() : yLabel;
        // Without categories, the scatter reads data0 and the line reads data1. With categories,
        // they read data1 and data2.
        javascriptfiletext = AddScatterSeries(javascriptfiletext, plotPropertiesS, "data" + datasetCounter, plotColumnName).Append(",\n");
        datasetCounter++;
        
        // Line Properties to be Added
        var plotColumnName2 = "Identity".UnEscapeString();
        // The line series reads the array right after the scatter's.
        javascriptfiletext = AddLineSeries(javascriptfiletext, plotPropertiesS, "data" + datasetCounter, plotColumnName2).Append(",\n");
        
        // Regression Properties to be added
        javascriptfiletext = AddRegressionLineSeries(javascriptfiletext);
        // The regression series is the last entry, as SetRegressionType requires.
        javascriptfiletext.Append("]\n");
        javascriptfiletext.Append("};\n");

        return javascriptfiletext;
    }
}
