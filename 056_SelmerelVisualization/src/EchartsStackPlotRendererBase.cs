/*
 * Shared base for stack plots. It names embedded arrays data0, data1 and so on through
 * DatasetCounter and emits JavaScript helpers for the live `myChart`. The helpers toggle y-axis
 * scaling, rebuild the chart through Refresh, and restore zoom, axis names and the y scale via
 * PreserveOptions after each rebuild.
 */
using System.Text;

namespace Selmerel.Visualization;

internal class EchartsStackPlotRendererBase : EchartsPlotRenderer
{

    /// <summary>
    /// A public field, so code outside this class can read or reset it. StopEmbedData advances it
    /// by one.
    /// </summary>
    public int DatasetCounter;
    
    public override string StartEmbedData()
    {
        return $"data{DatasetCounter} =[";
    }

    public override string StopEmbedData()
    {
        String text = base.StopEmbedData();
        DatasetCounter += 1;
        return text;
    }

    protected override StringBuilder AddScaleAxes(StringBuilder text)
    {
        // Only the y axis is toggled; the x-axis scale is left as it is.
        text.Append(
@"function ScaleAxes(){
  var scale = myChart.getOption().yAxis[0].scale;
  myChart.setOption({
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
        // Rebuilds the chart from `option`, then restores the state captured before the rebuild.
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
    
    /// <summary>
    /// The reset-zoom button is included only when EnableDataZoom is set.
    /// </summary>
    protected StringBuilder AddToolboxOptions(StringBuilder text, PlotPropertiesBase plotProperties)
    {
        text.Append("toolbox: {\n    feature: {\n");
        text = plotProperties.EnableDataZoom ? AddResetZoomToolbox(text).Append(",\n") : text;
        text.Append("    },\n    left: 15,\n    top: 5\n}\n");
        return text;
    }
    
    /// <summary>
    /// Returns "Series" when the y label is null or empty.
    /// </summary>
    protected string GetYAxisLabel(ISupportsAxisLabels plotPropertiesL)
    {
        if(!String.IsNullOrEmpty(plotPropertiesL.YAxisLabel))
        {
            return plotPropertiesL.YAxisLabel;
        }

        return "Series";
    }
    
    protected override StringBuilder AddPreserveOptions(StringBuilder text)
    {
        // Unlike the scatter version, this restores only the y-axis scale, not the x-axis scale.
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
           name: lastXLabel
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
}
