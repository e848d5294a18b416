/*
 * Stacked-bar customizations of the bar renderer: a label toggle applied to every series, a
 * PreserveOptions that restores zoom and axis names, and a horizontal scrolling legend.
 */
using System.Text;

namespace Selmerel.Visualization;

internal class EchartsStackedBarRenderer : EchartsBarRenderer
{
    protected override StringBuilder AddTogglePlotLabels(StringBuilder text)
    {
        // The new label state is the negation of series 0's current flag and is written to every
        // series in both `option` and the captured options. All series therefore share series 0's
        // state after a toggle. The chart is then rebuilt from `option`.
        text.Append(
@"function TogglePlotLabels(){
   showLabels = !showLabels;
   let show = !myChart.getOption().series[0].label.show;
   let current_options = myChart.getOption();
   for (i = 0; i < option.series.length; i++) {
       current_options.series[i].label.show = option.series[i].label.show = show;
   }
   myChart.setOption(option, true);
   PreserveOptions(current_options);
}
"
        );
        return text;    
    }

    protected override StringBuilder AddPreserveOptions(StringBuilder text)
    {
        // Restores slider visibility, the inside-zoom flag and the axis names from the captured
        // options. Label visibility is carried by `option` as TogglePlotLabels set it.
        text.Append(
@"function PreserveOptions(current_options){
   lastXLabel = lastXLabel == '' ? '' : option.xAxis.name
   lastYLabel = lastYLabel == '' ? '' : option.yAxis.name;
   let showLabel = current_options.series[0].label.show;
   let bar_series = [];
   for (i = 0; i < current_options.series.length; i++) {
       var label_info = { 'label': { 'show': showLabel } };
       bar_series.push(label_info);
   }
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
           name: lastYLabel
       },
       //series: bar_series
   });
};
"
        );
        return text;
    }

    protected override StringBuilder AddlegendOptionsWithVerticalScroll(StringBuilder text)
    {
        // The legend sits 30 pixels from the top, runs horizontally and scrolls, and shows a
        // tooltip for truncated entries.
        text.Append(
@"legend: {
    top: 30,
    center: 'center',
    type: 'scroll',
    orient: 'horizontal',
    show: true,
    tooltip: {
      confine: 'true',
      show: true
    }
}"
        );
        return text;
    }
}
