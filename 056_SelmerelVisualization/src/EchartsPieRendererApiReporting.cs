/*
 * Overrides two pie-chart hooks of EchartsPieRenderer to emit JavaScript option fragments for a
 * reporting layout: a scrolling vertical legend placed to the right of the pie, and a single pie
 * series. Both append to the StringBuilder passed in and return that same instance, so calls can
 * be chained. Both read a script variable named data whose items carry Category and Data fields.
 */
using System.Text;

namespace Selmerel.Visualization;

internal class EchartsPieRendererApiReporting : EchartsPieRenderer
{
    protected override StringBuilder AddlegendOptionsPieChart(StringBuilder text)
    {
        // The legend formatter tests the original name length at each step, so later width checks
        // override earlier ones: at 700px a 50-character name becomes 20, then 16, then finally 8
        // characters plus '..'; below 500px every name shrinks to one character plus '..'.
        text.Append("legend: {\n" +
               "    orient: 'vertical',\n" +
               "    type: 'scroll',\n" +
               "    show: true,\n" +
               "    top: '25%',\n" +
               "    left: '75%',\n" +
               "    itemWidth: 10,\n" +
               "    itemHeight: 7,\n" +
               "    formatter: function(name){\n" +
               "      let newname = name;\n" +
               "        if (name.length > 40){\n" +
               "          newname = name.substring(0, 20).concat('..');\n" +
               "        }\n" +
               "        if (window.innerWidth < 1200 && name.length > 20){\n" +
               "          newname = name.substring(0, 16).concat('..');\n" +
               "        }\n" +
               "        if (window.innerWidth < 800 && name.length > 16){\n" +
               "          newname = name.substring(0, 8).concat('..');\n" +
               "        }\n" +
               "        if (window.innerWidth < 500){\n" +
               "          newname = name.substring(0, 1).concat('..');\n" +
               "        }\n" +
               "      return newname;\n" +
               "    },\n" +
               "    tooltip: {\n" +
               "      confine: 'true',\n" +
               "      show: true\n" +
               "    },\n" +
               "    data: data.map(dat => dat.Category)" +
               "}");

        return text;
    }

    protected override StringBuilder AddPieSeries(StringBuilder text, PieProperties plotProperties)
    {
        // C# prints bools as True/False, so the flag is mapped to JavaScript's lowercase literals.
        var boolShowLabels = plotProperties.ShowLabels ? "true" : "false";
        // In a $$ raw string single braces stay literal JavaScript and double braces interpolate.
        text.Append($$"""
            {
                name: 'pie',
                type: 'pie',
                radius: '50%',
                center: ['45%', '50%'],
                selectedMode: 'single',
                data: data.map(function(dat) {
                    return {value: dat.Data, name: dat.Category}
                }),
                label: {
                    show: {{boolShowLabels}}
                },
                animationThreshold: 100,
                emphasis: {
                    itemStyle: {
                        shadowBlue: 10,
                        shadowOffsetX: 0,
                        shadowColor: 'rgba(0, 0, 0, 0.5)'
                    }
                }
            }
            """);
        return text;
    }
}
