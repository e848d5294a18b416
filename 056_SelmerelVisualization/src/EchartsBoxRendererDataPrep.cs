/*
 * Generates the ECharts box-plot script. SetRestofOptions emits the option literal from
 * BuildGraphOptions and then the base class's option assignment. The option reads its dataset from
 * the script variable data; the box series uses dataset 1 and the outlier scatter series uses
 * dataset 2. There is no drill-down, and Refresh is emitted as an empty function.
 */
using System.Linq;
using System.Text;

namespace Selmerel.Visualization
{
    internal class EchartsBoxRendererDataPrep : EchartsPlotRendererDataPrep
    {
        protected override StringBuilder AddRefreshChart(StringBuilder text)
        {
            // Emits an empty Refresh function, so the name exists for this chart but does nothing.
            text.Append("function Refresh" + num + "(){}\n");
            return text;
        }

        protected override StringBuilder AddUniqueContainerDiv(StringBuilder text, string containerid, int columns = 0)
        {
            // Host div for the chart, with a 300 px minimum height and a 400 px minimum width.
            text.Append("<div id=\""+containerid+"\" style=\"height:130%;" +
                        " border-style: solid;" +
                        " border-width: 5px;" +
                        " border-color: #F4F7F9;" +
                        " min-height: 300px;" +
                        " min-width: 400px;" +
                        " background-color: white;\"></div>\n");
            return text;
        }
        public override string SetRestofOptions(PlotPropertiesBase plotPropertiesBase)
        {
            StringBuilder text = new StringBuilder();
            // The cast throws InvalidCastException when the properties are not BoxProperties.
            BoxProperties plotProperties = (BoxProperties)plotPropertiesBase;

            // Unlike the bar chart, no script variables or handlers are emitted; the option
            // literal and its assignment are all there is.
            text = BuildGraphOptions(text, plotProperties);

            text = AssignOptions(text);

            return text.ToString();
        }



        public override StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
        {
            BoxProperties boxProperties = (BoxProperties)plotPropertiesBase;

            // Initialise chart object
            text.Append("option = {\n");

            // Add title options
            AddtitleOptions(text, plotPropertiesBase.Title, boxProperties.Subtitle).Append(",\n");

            // Add tooltip options
            AddTooltipOptions(text).Append(",\n");

            // Add grid options
            AddGridOptions(text).Append(",\n");

            //Add X-axis options
            AddXAxisOptions(text).Append(",\n");

            //Add Y-axis options
            AddYAxisOptions(text).Append(",\n");

            //Add Series options
            AddSeriesOptions(text).Append(",\n");

            // The series section ends with a trailing comma before this brace, which JavaScript
            // object literals accept.
            text.Append("};\n");

            return text;
        }

        protected StringBuilder AddTooltipOptions(StringBuilder text)
        {
            // Along with the tooltip, this writes dataset: data into the option, which the series
            // select by datasetIndex. Each box row is read as [name, min, Q1, median, Q3, max], so
            // index 5 is labelled Maximum.
            text.Append("  dataset: data,\n" +
                "  tooltip: {\n" +
                "      confine: 'true',\n" +
                "      trigger: 'item',\n" +
                "      axisPointer: {\n" +
                "          type: 'shadow'\n" +
                "      },\n" +
                "      formatter: function (params){\n" +
                "          return `${params.marker} ${params.data[0]} <br> Minimum: ${params.data[1]} <br> Maximum: ${params.data[5]} <br> Q1: ${params.data[2]} <br> Median: ${params.data[3]} <br> Q3: ${params.data[4]} ` ;\n" +
                "      }\n" +
                "  }");

            return text;
        }

        protected StringBuilder AddGridOptions(StringBuilder text)
        {
            text.Append("  grid: {\n" +
                        "      left: '10%',\n" +
                        "      right: '10%',\n" +
                "      bottom: '15%'\n" +
                        "  }");

            return text;
        }

        protected StringBuilder AddXAxisOptions(StringBuilder text)
        {
            // Category axis with boundaryGap true, so each box is centred in its band rather than
            // on a tick.
            text.Append("  xAxis: {\n" +
                "      type: 'category',\n" +
                "      boundaryGap: true,\n" +
                "      nameGap: 30,\n" +
                "      splitArea: {\n" +
                "          show: false\n" +
                "      },\n" +
                "      splitLine: {\n" +
                "          show: false\n" +
                        "      },\n" +
                        "      axisLabel: {\n" +
                        "          color: '#505671',\n" +
                        "          fontWeight: 'bold',\n" +
                        "      }\n" +
                   "   }");
            return text;
        }

        protected StringBuilder AddYAxisOptions(StringBuilder text)
        {
            // Value axis with a visible axis line and shaded split areas behind the boxes.
            text.Append("  yAxis: {\n" +
                "      type: 'value',\n" +
                "      axisLine: {\n" +
                "          show: true\n" +
                "      },\n" +
                "      splitArea: {\n" +
                "          show: true\n" +
                "      }\n" +
                   "   }");
            return text;
        }

        protected StringBuilder AddSeriesOptions(StringBuilder text)
        {
            // Two series: boxes drawn from dataset 1, and outliers drawn as scatter points from
            // dataset 2. Each outlier row is read as [category, value] by its own tooltip.
            text.Append("  series: [\n" +
                "  {\n" +
                        "      name: 'boxplot',\n" +
                        "      type: 'boxplot',\n" +
                        "      datasetIndex: 1\n" +
                        "  },\n" +
                        "  {\n" +
                        "      name: 'outlier',\n" +
                        "      type: 'scatter',\n" +
                        "      datasetIndex: 2,\n" +
                        "      tooltip: {\n" +
                        "       confine: 'true',\n" +
                        "       axisPointer:\n" +
                        "       {\n" +
                        "           type: 'shadow'\n" +
                        "       },\n" +
                        "       formatter: function (params){\n" +
                        "           return `${params.marker} ${params.data[0]} <br> Outlier: ${params.data[1]} ` ;\n" +
                        "       }\n" +
                        "      }\n" +
                        "  }\n" +
                        "  ]");
            return text;
        }
    }
}
