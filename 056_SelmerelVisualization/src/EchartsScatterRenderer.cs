/*
 * Generates the ECharts script for scatter charts. GetSingleDataRecord JSON-quotes the category
 * field of each record before the base class formats it. Each StartEmbedData/StopEmbedData pair
 * wraps one array in a variable named data0, data1 and so on. SetRestofOptions builds the option
 * object with one series per category and an optional regression line, then appends the option
 * assignment, a reset-zoom handler for 0–100 and the GetRegressionPoints function. The overridden
 * helpers emit JavaScript functions (ScaleAxes, Refresh, SetRegressionType, PreserveOptions) that
 * act on the live `myChart` and restore user toggles after a reset.
 */
using System.Text;
using System.Text.Json;
using Selmerel.Core;

namespace Selmerel.Visualization;

internal class EchartsScatterRenderer: EchartsPlotRenderer
{
    /// <summary>
    /// Numbers the embedded array variables. It starts at 0, and only StopEmbedData advances it.
    /// </summary>
    private int _datasetCounter;
   
    public override string GetSingleDataRecord(object[] obj, PlotPropertiesBase plotProperties)
    {
        var plotPropertiesS = (ScatterProperties)plotProperties;
        // Records with only two fields (x, y) pass through unchanged. With IncludeSize, the
        // category is index 3, and only records of four or more fields are touched. Without
        // IncludeSize, it is index 2. For example, [1.2, 3.4, "A"] without size becomes [1.2, 3.4,
        // "\"A\""]. The caller's array is modified in place.
        if(obj.Length > 2){
            if(plotPropertiesS.IncludeSize && obj.Length > 3){
                obj[3] = JsonSerializer.Serialize(obj[3].ToString().UnEscapeString());
            }else if(!plotPropertiesS.IncludeSize){
                obj[2] = JsonSerializer.Serialize(obj[2].ToString().UnEscapeString());
            }
        }
        return base.GetSingleDataRecord(obj, plotProperties);
    }
    
    public override string StartEmbedData()
    {
        // The first array is emitted as "data0 =[", the next as "data1 =[".
        return $"data{_datasetCounter} =[";
    }

    public override string StopEmbedData()
    {
        String text = base.StopEmbedData();
        // The increment happens after the closing text, so the next StartEmbedData names the
        // following variable.
        _datasetCounter += 1;
        return text;
    }
    
    protected override StringBuilder AddScaleAxes(StringBuilder text)
    {
        // Both axes get the negation of the x axis's current scale flag, so they always toggle
        // together.
        text.Append(
@"function ScaleAxes(){
  var scale = myChart.getOption().xAxis[0].scale;
  myChart.setOption({
      xAxis:{
          scale: !scale
      },
      yAxis:{
          scale: !scale
      }
  });
}
"
        );
        return text;
    }
    
    protected override StringBuilder AddRefreshChart(StringBuilder text)
    {
        // setOption with notMerge true rebuilds the chart from `option`. PreserveOptions then
        // reapplies the zoom, label and scale state captured beforehand.
        text.Append(
@"function Refresh(){
    let current_options = myChart.getOption();
    myChart.setOption(option, true);
    PreserveOptions(current_options);
}
"
        );
        return text;
    }

    protected override StringBuilder AddSetRegressionType(StringBuilder text)
    {
        // This function treats the last series as the regression line, so BuildGraphOptions must
        // append that series after every scatter series.
        text.Append(
@"function SetRegressionType(regressionType) {
  let current_options = myChart.getOption();
  myRegression = GetRegressionPoints(regressionType);
  let lineSeries = option.series.length - 1;
  option.series[lineSeries].data = myRegression.points;
  myChart.setOption(option, true);
  PreserveOptions(current_options);
}
"
        );
        return text;
    }

    public override string SetRestofOptions(PlotPropertiesBase plotProperties)
    {
        var text = new StringBuilder();
        text = BuildGraphOptions(text, plotProperties);
        text = AssignOptions(text);
        // The reset-zoom handler returns the view to the full 0–100 window.
        text = AssignResetZoomEvent(text, new ZoomOptions(0, 100));
        // GetRegressionPoints fits only data0 and sorts the points by x, so the line is drawn left
        // to right.
        text = AddRegressionPoints(text);
        return text.ToString();
    }
    
    private StringBuilder AddRegressionPoints(StringBuilder javascriptfiletext)
    {
        javascriptfiletext.Append(
@"function GetRegressionPoints(regressiontype) {
  let myRegression = ecStat.regression(regressiontype, data0);
  myRegression.points.sort(function(a, b) {
    return a[0] - b[0];
  });
  return myRegression;
}
"
        );
        return javascriptfiletext;
    }

    public override StringBuilder BuildGraphOptions(StringBuilder javascriptfiletext, PlotPropertiesBase plotPropertiesBase)
    {
        var plotPropertiesS = (ScatterProperties)plotPropertiesBase;
        if(plotPropertiesS.ShowTrendLine)
        {
            // The enum name is lowercased to form the regression type string; for example, a value
            // named Linear becomes "linear".
            javascriptfiletext = InitializeRegressionOptions(javascriptfiletext, plotPropertiesS.TrendLineType.ToString().ToLower());
        }
        javascriptfiletext.Append("option = {\n");
        javascriptfiletext = AddtitleOptions(javascriptfiletext, plotPropertiesS.Title, plotPropertiesS.Subtitle).Append(",\n");
        // Large charts get an empty tooltip, and AddScatterSeries gives them fixed-size symbols in
        // large mode.
        if (plotPropertiesS.IsLarge)
        {
            javascriptfiletext = AddEmptytooltipOptions(javascriptfiletext).Append(",\n");
        }
        else
        {
            javascriptfiletext = AddtooltipOptions(javascriptfiletext).Append(",\n");
        }
        if(!String.IsNullOrEmpty(plotPropertiesS.Note) && !String.IsNullOrWhiteSpace(plotPropertiesS.Note))
        {
            javascriptfiletext = AddNoteGraphic(javascriptfiletext, plotPropertiesS.Note, plotPropertiesS.Title).Append(",\n");
        }
        // ShowDetails is true here, unlike in the seasonal renderer.
        javascriptfiletext = AddDataZoomOptionsHorizontal(
            javascriptfiletext,
            new ZoomOptions(0, 100, plotPropertiesS.EnableDataZoom, plotPropertiesS.FilterZoom, true)
        ).Append(",\n");
        string xLabel = GetXAxisLabel(plotPropertiesS);
        javascriptfiletext = AddXAxisOptionsScatter(javascriptfiletext, new AxisOptions(xLabel, plotPropertiesS.ScaleAxes)).Append(",\n");
        string yLabel = GetYAxisLabel(plotPropertiesS);
        javascriptfiletext = AddYAxisOptionsScatterWithFormat(javascriptfiletext, new AxisOptions(yLabel, plotPropertiesS.ScaleAxes)).Append(",\n");
        // Aggregate has no seed, so it throws InvalidOperationException if CategoriesData is empty
        // while IncludeCategories is set.
        if (plotPropertiesS.IncludeCategories)
        {
            var plotColumnNames = plotPropertiesS.CategoriesData.Select(x => JsonSerializer.Serialize(x.UnEscapeString())).Aggregate((a, b) => a + "," + b);
            javascriptfiletext = AddlegendOptionsBaseWithScrollData(javascriptfiletext, plotColumnNames).Append(",\n");
        }

        // Adding "Data" makes the loop below emit one series. This changes the caller's
        // CategoriesData list.
        if(!plotPropertiesS.IncludeCategories)
        {
            plotPropertiesS.CategoriesData.Add("Data");
        }
        
        javascriptfiletext.Append("series:[\n");
        // With categories, the series read data1, data2 and so on, leaving data0 (the array the
        // regression fits) out of the series. For example, categories ["A","B"] read data1 and
        // data2. Without categories, the single series reads data0.
        var datasetCounter = plotPropertiesS.IncludeCategories ? 1 : 0;
        foreach (var category in plotPropertiesS.CategoriesData)
        {
            var plotColumnName = category.UnEscapeString();
            javascriptfiletext = AddScatterSeries(javascriptfiletext, plotPropertiesS, "data" + datasetCounter, plotColumnName).Append(",\n");
            datasetCounter++;
        }
        // The regression series is appended last, which is where SetRegressionType expects to find
        // it.
        if(plotPropertiesS.ShowTrendLine)
        {
            javascriptfiletext = AddRegressionLineSeries(javascriptfiletext);
        }
        javascriptfiletext.Append("]\n");
        javascriptfiletext.Append("};\n");

        return javascriptfiletext;
    }
    
    /// <summary>
    /// Falls back to the field name when the label is null or empty.
    /// </summary>
    protected string GetXAxisLabel(ScatterProperties plotPropertiesS)
    {
        if(!string.IsNullOrEmpty(plotPropertiesS.XAxisLabel))
        {
            return plotPropertiesS.XAxisLabel;
        }
        return plotPropertiesS.XAxisFieldName;
    }

    protected string GetYAxisLabel(ScatterProperties plotPropertiesS)
    {
        if(!string.IsNullOrEmpty(plotPropertiesS.YAxisLabel))
        {
            return plotPropertiesS.YAxisLabel;
        }
        return plotPropertiesS.YAxisFieldName;
    }
    
    /// <summary>
    /// The name is JSON-serialized. PlotSymbol is placed inside single quotes as it stands.
    /// </summary>
    protected StringBuilder AddScatterSeries(StringBuilder text, ScatterProperties plotProperties, string varname = "data", string name = "'scatter'")
    {
        text.Append("{\n" +
                    "name: " + JsonSerializer.Serialize(name) + ",\n" +
                    "type: 'scatter',\n" +
                    $"symbol: '{plotProperties.PlotSymbol}',\n"
        );
        // IsLarge takes precedence over IncludeSize. The size function reads data[2], which is why
        // the category moves to index 3 when size is included.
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
            // Large mode is switched on, with a threshold of 2000 points.
            text.Append(",large: true,\nlargeThreshold: 2000\n");
        }
        text.Append("}\n");
        return text;
    }
    
    protected override StringBuilder AddPreserveOptions(StringBuilder text)
    {
        // Restores the slider visibility, the inside-zoom disabled flag, the axis names and both
        // scale flags from the options captured before a reset. An axis name stays blank if the
        // global lastXLabel or lastYLabel is empty. The script expects exactly two dataZoom
        // entries.
        text.Append(
@"function PreserveOptions(current_options){
   lastXLabel = lastXLabel == '' ? '' : option.xAxis.name
   lastYLabel = lastYLabel == '' ? '' : option.yAxis.name;
   myChart.setOption({
       dataZoom: [{
           show: current_options.dataZoom[0].show
       },{
           disabled: current_options.dataZoom[1].disabled
       }],
       xAxis:{
           name: lastXLabel,
           scale: current_options.xAxis[0].scale
       },
       yAxis:{
           name: lastYLabel,
           scale: current_options.yAxis[0].scale
       }
   });
};
"
        );
        return text;
    }
    
    /// <summary>
    /// The emitted RangeOutOfBound returns true when the x-axis zoom range lies entirely below min
    /// or entirely above max.
    /// </summary>
    private StringBuilder AddRangeFunction(StringBuilder text, double min, double max)
    {
        text.Append(
            $@"function RangeOutOfBound(){{
    var axis = myChart.getModel().option.xAxis[0];
    var min = {min};
    var max = {max};
    if (axis.rangeEnd < min || axis.rangeStart > max) {{
        return true;
    }}
    return false;
}}
"
        );
        return text;
    }
}
