/*
 * Builds an ECharts line chart in which each entry in Dimensions is one line over a shared
 * category x axis built from Xticks. StartEmbedData and StopEmbedData name the embedded arrays
 * data0, data1 and so on. Series i reads data{i}, so arrays must be embedded in Dimensions order,
 * starting from a counter of 0. Charts with more than 10 lines get an empty tooltip. IsLarge hides
 * symbols and turns off animation, and 10000 or more data sets add average sampling.
 */
using System.Text;
using System.Text.Json;

namespace Selmerel.Visualization;

internal class EchartsSeasonalPlotRenderer : EchartsPlotRenderer
{
    /// <summary>
    /// Names the next embedded array. Only StopEmbedData advances it.
    /// </summary>
    private int _dataSetCounter;

    public override string StartEmbedData()
    {
        return $"data{_dataSetCounter} = [";
    }

    public override string StopEmbedData()
    {
        String text = base.StopEmbedData();
        _dataSetCounter += 1;
        return text;
    }

    public override string SetRestofOptions(PlotPropertiesBase plotProperties) 
    {
        var text = new StringBuilder();
        text = BuildGraphOptions(text, plotProperties);
        text = AssignOptions(text);
        return text.ToString();
    }

    public override StringBuilder BuildGraphOptions(StringBuilder javascriptfiletext, PlotPropertiesBase plotPropertiesBase)
    {
        var plotPropertiesSP = (SeasonalPlotProperties)plotPropertiesBase;
        
        javascriptfiletext.Append("option = {\n");
        javascriptfiletext = AddtitleOptions(javascriptfiletext, plotPropertiesSP.Title, plotPropertiesSP.Subtitle).Append(",\n");
        // With more than 10 lines, the tooltip is empty. With 10 or fewer, it is axis-triggered.
        if(plotPropertiesSP.Dimensions.Count > 10)
        {
            javascriptfiletext = AddEmptytooltipOptions(javascriptfiletext).Append(",\n");
        }
        else
        {
            javascriptfiletext = AddtooltipOptionsOnAxis(javascriptfiletext).Append(",\n");
        }
        // The names are joined with commas and not JSON-quoted. Aggregate throws
        // InvalidOperationException when Dimensions is empty.
        var plotColumnNames = plotPropertiesSP.Dimensions.Aggregate((a, b) => a + "," + b);
        javascriptfiletext = AddlegendOptionsBaseWithScrollData(javascriptfiletext, plotColumnNames).Append(",\n");
        javascriptfiletext = AddDataZoomOptionsHorizontal(
            javascriptfiletext,
            new ZoomOptions(0, 100, plotPropertiesSP.EnableDataZoom, plotPropertiesSP.FilterZoom, false)
        ).Append(",\n");
        // The ticks are JSON-serialized and bracketed into an array literal; for example, Jan and
        // Feb become ["Jan","Feb"]. An empty Xticks list throws in Aggregate.
        var labelData = plotPropertiesSP.Xticks.Select(x => JsonSerializer.Serialize(x)).Aggregate((a, b) => a + "," + b);
        javascriptfiletext = AddXAxisOptionsWithDataVariable(javascriptfiletext, new AxisOptions(plotPropertiesSP.XAxisLabel, false, false, "[" + labelData + "]")).Append(",\n");
        javascriptfiletext = AddYAxisOptionsWithFormat(javascriptfiletext, new AxisOptions(plotPropertiesSP.YAxisLabel, plotPropertiesSP.ScaleAxes)).Append(",\n");
        javascriptfiletext.Append("series:[\n");
        // At exactly 10000, sampling is already added.
        var isVeryLarge = plotPropertiesSP.DataSetCount >= 10000;
        for (int i = 0; i < plotPropertiesSP.Dimensions.Count; i++)
        {
            // Series i is named Dimensions[i] and reads data{i}, matching the order in which the
            // arrays were embedded.
            javascriptfiletext = AddLineSeriesWithDataVariable(javascriptfiletext, new AxisOptions(plotPropertiesSP.Dimensions[i], false, false, $"data{i}"), plotPropertiesSP.IsLarge, isVeryLarge).Append(",\n");
        }

        javascriptfiletext.Append("]\n");
        javascriptfiletext.Append("};\n");
        return javascriptfiletext;
    }

    
    /// <summary>
    /// Name and Data go into the script with no quoting, so Data can be a variable name such as
    /// data0.
    /// </summary>
    protected StringBuilder AddLineSeriesWithDataVariable(StringBuilder text, AxisOptions options, bool IsLarge = false, bool IsTooLarge = false)
    {
        text.Append($@"{{
    name: {options.Name},
    type: 'line',
    data: {options.Data},
");
        if (IsLarge)
        {
            text.Append("    showSymbol: false,\n" +
                        "    animation: false,\n");
        }
        if (IsTooLarge)
        {
            text.Append("    sampling: 'average',\n");
        }
        text.Append("}\n");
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
