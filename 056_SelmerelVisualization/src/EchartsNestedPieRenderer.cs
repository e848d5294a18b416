/*
 * Overrides the pie renderer's label scripts so the toggle acts on the second series (index 1).
 * TogglePlotLabels flips that series' label flag, then reloads `option` with notMerge true.
 * PreserveOptions then reapplies the flag to both label and labelLine. The empty {} leaves series
 * 0 unchanged.
 */
using System.Linq;
using System.Text;
using Selmerel.Visualization;

namespace Selmerel.Visualization;

internal class EchartsNestedPieRenderer : EchartsPieRenderer
{
    protected override StringBuilder AddTogglePlotLabels(StringBuilder text)
    {
        text.Append(
            @"function TogglePlotLabels(){
   let show = !myChart.getOption().series[1].label.show;   let current_options = myChart.getOption();
   current_options.series[1].label.show = option.series[1].label.show = show;
   myChart.setOption(option, true);
   PreserveOptions(current_options);
}
");
        return text;
    }
    protected override StringBuilder AddPreserveOptions(StringBuilder text)
    {
        text.Append(@"function PreserveOptions(current_options){
   myChart.setOption({
       series: [{},{
           label: {
               show: current_options.series[1].label.show
           },
           labelLine: {
               show: current_options.series[1].label.show
           }
       }]
   });
};
");
        return text;
    }
}
