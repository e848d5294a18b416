/*
 * Produces the fragments of an ECharts "data health" horizontal stacked-bar chart: one category
 * row per column, with Healthy, Missing and Invalid counts stacked along a value axis. Each method
 * returns one piece of the option literal: tooltip with title, toolbox, legend, grid and axes,
 * data zoom, or a series. A caller places these between StartEmbedData and StopEmbedData, which
 * open "option = {" and close it with a setOption call. The legend names and the colors chosen in
 * AddSeries both key on the same three category strings.
 */
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;

namespace Selmerel.Visualization
{
    internal class EchartsStackedBarRendererDataPrep : EchartsPlotRendererDataPrep
    {
        public override string StartEmbedData() => @"var option;
option = {
";

        public override string StopEmbedData() => "};\noption && myChart" + num + ".setOption(option);\n";

        protected override StringBuilder AddUniqueContainerDiv(StringBuilder text, string containerid, int columns = 0)
        {
            // Height grows by 10% per column: 1 column gives 20%, 5 give 50%, 10 or more give
            // 100%; min-height 400px still applies to small results such as 0%.
            text.Append(@"<div id=""" + containerid + @""" style=""height: " + (columns > 9 ? 100 : (columns == 1 ? 20 : columns * 10)).ToString() +
                "%; min-width: 400px; min-height: 400px; background-color: white; border-style: solid; border-width: 5px; border-color: #F4F7F9;\"></div>\n");
            return text;
        }

        protected override StringBuilder AddRefreshChart(StringBuilder text)
        {
            // Re-applies the stored option with notMerge true, undoing toolbox and zoom changes.
            text.Append(@"function Refresh" + num + @"(){
    myChart" + num + @".setOption(option, true);
}
");
            return text;
        }

        public override string AddTooltip()
        {
            var data = new StringBuilder();
            data.Append(
            @"   tooltip: {
    confine: 'true',
       trigger: 'axis',
       axisPointer: {
           type: 'none'
       },
       confine: true    },
");
            // Also appends the "Data Health" title, so the returned fragment holds both the
            // tooltip and the title.
            this.AddtitleOptions(data, "Data Health", "").Append(",\n");
            return data.ToString();
        }

        public override string AddToolboxOptions()
        {
            // magicType offers only the stack toggle; the hidden Back tool calls a MoveBack
            // function that must exist on the page.
            return @"toolbox: {
   show: true,
   top: 20,
   right: 5,
   feature: {
       magicType: { show: true, type:['stack']},
       myTool1:{
           show: false,
           title: 'Back',
           icon: 'path://M11.739,13.962c-0.087,0.086-0.199,0.131-0.312,0.131c-0.112,0-0.226-0.045-0.312-0.131l-3.738-3.736c-0.173-0.173-0.173-0.454,0-0.626l3.559-3.562c0.173-0.175,0.454-0.173,0.626,0c0.173,0.172,0.173,0.451,0,0.624l-3.248,3.25l3.425,3.426C11.911,13.511,11.911,13.789,11.739,13.962 M18.406,10c0,4.644-3.763,8.406-8.406,8.406S1.594,14.644,1.594,10S5.356,1.594,10,1.594S18.406,5.356,18.406,10 M17.521,10c0-4.148-3.373-7.521-7.521-7.521c-4.148,0-7.521,3.374-7.521,7.521c0,4.148,3.374,7.521,7.521,7.521C14.147,17.521,17.521,14.148,17.521,10',
           onclick: function(){
               MoveBack();
           }
       },
       restore: { show: true, title: 'Refresh'},
   },
},
";
        }

        public override string AddLegend()
        {
            // ECharts matches legend entries to series by name, so these must equal the category
            // strings passed to AddSeries.
            return @"   legend: {
       data: ['Healthy Data', 'Missing Data', 'Invalid Data'],
       top: '40'
    },
";
        }

        public override string AddGridAxis(string[] columns)
        {
            var data = new StringBuilder();
            // The inverted category y axis draws columns[0] at the top. Labels are cut by window
            // width: above 800px, names over 15 chars keep 13 plus "..", so "customer_identifier"
            // becomes "customer_iden.."; between 500 and 800 the rule is over 10 keep 8; below
            // 500, over 5 keep 3. At exactly 500 or 800px, no branch applies.
            data.Append(@"   grid: {
       left: '3%',
       right: '4%',
       bottom: '3%',
       containLabel: true
    },
   xAxis: {
       type: 'value',
       axisLine: {
           show: true
       }
   },
   yAxis: {
       type: 'category',
       inverse: true,
       axisLabel: {
          formatter: function(value,index){
              let val = value;
              if (window.innerWidth > 800 && value.length > 15) {
                  val = value.substring(0,13).concat('..');
              }
              else if (window.innerWidth > 500 && window.innerWidth < 800 && value.length > 10) {
                  val = value.substring(0,8).concat('..');
              }
              else if (window.innerWidth < 500 && value.length > 5) {
                  val = value.substring(0,3).concat('..');
              }
              return val;
          }
      },
      data: [");
            for (int i = 0; i < columns.Length; i++)
            {
                // Names are JavaScript-encoded and comma-separated, with no comma after the last.
                if (i == columns.Length - 1)
                {
                    data.Append("'" + JavaScriptEncoder.Default.Encode(columns[i]) + "'");
                }
                else
                {
                    data.Append("'" + JavaScriptEncoder.Default.Encode(columns[i]) + "',");
                }
            }
            data.Append(@"]
");
            data.Append(
            @"   },
");
            return data.ToString();
        }

        public override string AddDataZoomStackedBar(int columns)
        {
            // The slider's bottom offset is 45 for more than 9 columns, otherwise 35; the inside
            // zoom starts at 0–26% and pans on wheel or drag instead of zooming.
            return @"dataZoom: [{
    type: 'slider',
    yAxisIndex: 0,
    zoomLock: false,
    width: 10,
    right: 3,
    top: 60,
    bottom: " + (columns > 9 ? 45 : 35).ToString() + @",
    start: 0,
    end: 100,
    handleSize: '200%',
    showDetail: false
  },
  {
    type: 'inside',
    id: 'insideY',
    yAxisIndex: 0,
    start: 0,
    end: 26,
    zoomOnMouseWheel: false,
    moveOnMouseMove: true,
    moveOnMouseWheel: true
  }],
";
        }

        public override string StartSeries() => @"   series: [
";

        public override string AddSeries(string category, int[] values, PlotPropertiesBase plotProperties, bool final = false)
        {
            string showDataLabels = (plotProperties as StackedBarDataPrepProperties).ShowDataLabels ? "true" : "false";
            // All-zero columns yield null, so the caller has to skip that result rather than
            // append it.
            if (values.Sum() == 0) return null;
            var temp = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // Zeros become empty slots, so [3,0,2] is written as data: [3,,2], leaving that
                // bar without a value.
                if (values[i] == 0) temp[i] = "";
                else temp[i] = values[i].ToString();
            }
            var data = new StringBuilder();
            data.Append(@"       {
           name:'" + category + @"',
           type: 'bar',
           stack: 'total',
           label: {
               show: " + showDataLabels + @",
               color: '#FFFFFF'           },
           emphasis: {
               focus: 'series'
           },
           barMaxWidth: '50px',
           data: [" + string.Join(",", temp) + @"],
");
            // Colors key on the exact category text; any name other than the first two gets the
            // third color.
            if (category == "Healthy Data") data.Append(@"           color: '#069f78',
");
            else if (category == "Missing Data") data.Append(@"           color: '#faba13',
");
            else data.Append(@"           color: '#e82c0b',
");
            // final drops the comma after the last series.
            if (final) data.Append(@"       }
");
            else data.Append(@"       },
");
            return data.ToString();
        }

        public override string EndSeries() => @"   ]
";

        protected override StringBuilder AddTogglePlotLabels(StringBuilder text)
        {
            // Reads label.show from the chart's first series and applies its negation to up to
            // three series, so they all flip together.
            text.Append(@"function TogglePlotLabelsDP(){
   let show = !myChart" + num + @".getOption().series[0].label.show;
   option.series[0].label.show = show;
   if (option.series.length == 2){{
       option.series[1].label.show = show;
   }}
   if (option.series.length == 3){{
       option.series[1].label.show = show;
       option.series[2].label.show = show;
   }}
   myChart" + num + @".setOption(option);
}
");
            return text;
        }

        protected override StringBuilder AddToggleDarkMode(StringBuilder javascriptfiletext)
        {
            // The function runs at once with isLightMode, restyles the container, page body,
            // title, legend and axes, then stores the mode. ToggleLightMode ends up holding the
            // returned closure, which reruns the full restyle only for boolean arguments and logs
            // an error otherwise. option, isLightMode and the dom variable must exist before this
            // script runs.
            javascriptfiletext.Append(@"var ToggleLightMode = (function ToggleLightMode(isLight = isLightMode) {
   dom" + num + @".style.borderColor = isLight ? '#F4F7F9' : '#333';
   dom" + num + @".style.backgroundColor = isLight ? '#F4F7F9' : '#333';
   document.body.style.backgroundColor = isLight ? '#F4F7F9' : '#333';
   option.backgroundColor = isLight ? '#fff' : '#333';
   option.title.textStyle.color = isLight ? '#505671' : '#ccc'; 
   option.legend.textStyle = option.legend.textStyle || {};
   option.legend.textStyle.color = isLight ? '#000' : '#fff'; 
   option.xAxis.axisLine = option.xAxis.axisLine || { lineStyle: {} };
   option.xAxis.axisLabel = option.xAxis.axisLabel || {};
   option.xAxis.axisLabel.color = isLight ? '#000' : '#ccc';
   option.yAxis.axisLine = option.yAxis.axisLine || { lineStyle: {} };
   option.yAxis.axisLine.lineStyle.color = isLight ? '#000' : '#888';
   option.yAxis.axisLabel = option.yAxis.axisLabel || {};
   option.yAxis.axisLabel.color = isLight ? '#000' : '#ccc';
   myChart" + num + @".setOption(option);
   isLightMode = isLight;
   return function (newMode) {
        if (typeof(newMode) === ""boolean""){
            ToggleLightMode(newMode);
        } else {
            console.error(""Please provide a valid boolean value to toggle the mode."");
        }
   };
})();
");
            return javascriptfiletext;
        }
    }
}
