/*
 * Generates the HTML, CSS and JavaScript for an ECharts scatter plot whose y-axis column can be
 * switched from a dropdown. WriteNumericFieldsScatter and WriteData emit the data side: a
 * numericColumns name array and the dataScatter records. BuildGraphOptions and SetRestofOptions
 * emit the option object and the helper functions the page calls. Dropdown values are positions in
 * numericColumns, and ChangeYaxisData uses the same position to index dataScatter, so both arrays
 * have to be built in matching order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using Selmerel.Core;

namespace Selmerel.Visualization
{
    internal class EchartsScatterRendererDataPrep : EchartsPlotRendererDataPrep
    {
        public override string WriteNumericFieldsScatter(string[] columns, List<int> numericColumnIndexes, int index)
        {
            var data = new StringBuilder();
            data.Append("const numericColumns = [ ");
            foreach (var column in numericColumnIndexes)
            {
                // The column at index is left out, so it never appears as a y-axis choice.
                if (column == index) continue;
                // Encoding keeps quotes or backslashes in a header from ending the single-quoted
                // literal.
                data.Append($"'{JavaScriptEncoder.Default.Encode(columns[column])}', ");
            }
            data.Append(" ]\n");
            // The data script calls AddDropdownOptions at once; its definition is written by
            // SetRestofOptions.
            data.Append("var selectedColumn;\nAddDropdownOptions();\n");
            return data.ToString();
        }

        public override StringBuilder AddStyles(StringBuilder text)
        {
            text.Append(@"<style>
    div.dropdown {
            position: absolute;
            top: 50px;
            font-size: 14px;
            font-family: Tahoma, sans-serif;
            margin: 0 auto;
            left: 0;
            right: 0;
            width: 230px;
            }
</style>
");
            return text;
        }

        protected override StringBuilder AddUniqueContainerDiv(StringBuilder text, string containerid, int columns = 0)
        {
            text.Append(@"<div style=""position: relative"">
   <div id=""" + containerid + @""" style=""height:130%; border-style: solid; border-width: 5px; border-color: #F4F7F9; min-height: 300px; min-width: 400px; background-color: white;""></div>
   <div id=""dropdownDiv"" class=""dropdown"" style=""display: none; "">
       <label for= ""dropdown"">Yaxis: </label>
       <select id = ""dropdownSelect"" onchange = ""ChangeYaxisData()"" ></select>
   </div>
</div>
");
            return text;
        }

        public override string WriteData(string[] Column1, List<double> Column2, PlotPropertiesBase plotProperties)
        {
            var jsonData = new StringBuilder();
            jsonData.Append("[");
            for (int i = 0; i < Column2.Count; i++)
            {
                // Column2 drives the loop, so Column1 needs at least Column2.Count entries. An x
                // value that parses under the current culture is rewritten in the invariant
                // culture, e.g. "1,5" under de-DE becomes "1.5"; anything else passes through as
                // written.
                var x = double.TryParse(Column1[i], NumberStyles.Float, CultureInfo.CurrentCulture, out var d) ? d.ToString(CultureInfo.InvariantCulture) : Column1[i];
                var values = new string[] { x, Column2[i].ToString(CultureInfo.InvariantCulture) };
                jsonData.Append(GetSingleDataRecord(values, plotProperties));
            }
            jsonData.Append("],\n");
            return jsonData.ToString();
        }

        /// <summary>
        /// Opens the dataScatter array that the series and ChangeYaxisData index into.
        /// </summary>
        public override string StartEmbedData() => $"dataScatter =[";

        protected override StringBuilder AddScaleAxes(StringBuilder text)
        {
            // Reads the first x axis's scale flag and sets both axes to its negation, so x and y
            // always switch together.
            text.Append(@"function ScaleAxes(){
  var scale = myChart" + num + @".getOption().xAxis[0].scale;
  myChart" + num + @".setOption({
      xAxis:{
          scale: !scale
      },
      yAxis:{
          scale: !scale
      }
  });
}
");
            return text;
        }

        protected override StringBuilder AddRefreshChart(StringBuilder text)
        {
            // Resets the first data-zoom window to 0–100; passing true to setOption replaces the
            // option instead of merging it.
            text.Append(@"function Refresh" + num + @"(){
   let current_options = myChart" + num + @".getOption();
   current_options.dataZoom[0].start = 0;
   current_options.dataZoom[0].end = 100;
   myChart" + num + @".setOption(current_options, true);
}
");
            return text;
        }

        public override string SetRestofOptions(PlotPropertiesBase plotProperties)
        {
            // Returns one script: the option literal and its assignment, a reset-zoom handler for
            // 0–100, then the two functions called by the data script and by the select's
            // onchange.
            var javascriptfiletext = new StringBuilder();
            javascriptfiletext = this.BuildGraphOptions(javascriptfiletext, plotProperties);
            javascriptfiletext = this.AssignOptions(javascriptfiletext);
            javascriptfiletext = this.AssignResetZoomEvent(javascriptfiletext, new ZoomOptions(0, 100));
            javascriptfiletext = this.AddDropdownOptions(javascriptfiletext);
            javascriptfiletext = this.ChangeYaxisData(javascriptfiletext);
            return javascriptfiletext.ToString();
        }

        private StringBuilder AddDropdownOptions(StringBuilder javascriptfiletext)
        {
            // One option per numeric column with its array position as value; the one equal to
            // selectedColumn is pre-selected. Afterwards it unhides the div that
            // AddUniqueContainerDiv emits with display: none.
            javascriptfiletext.Append(@"function AddDropdownOptions() {
    let dropdownSelect = document.getElementById(""dropdownSelect"");
    for (let i = 0; i < numericColumns.length; i++)
    {
        var option = document.createElement(""option"");
        option.value = i;
        option.text = numericColumns[i];
        if (selectedColumn === option.value)
            option.setAttribute('selected', true);
        dropdownSelect.appendChild(option);
    }
    document.getElementById(""dropdownDiv"").style.display = '';
}
");
            return javascriptfiletext;
        }

        private StringBuilder ChangeYaxisData(StringBuilder javascriptfiletext)
        {
            // Puts dataScatter at the chosen position into the first series, renames the y axis to
            // match, and replaces the whole option on the chart.
            javascriptfiletext.Append(@"function ChangeYaxisData() {
   var selected = document.getElementById(""dropdownSelect"").value;
   selectedColumn = selected;
   option.series[0].data = dataScatter[selectedColumn];
   option.yAxis.name = numericColumns[selectedColumn];
   myChart" + num + @".setOption(option, true);
}
");
            return javascriptfiletext;
        }

        public override StringBuilder BuildGraphOptions(StringBuilder javascriptfiletext, PlotPropertiesBase plotPropertiesBase)
        {
            var plotPropertiesS = (ScatterProperties) plotPropertiesBase;
            // Regression setup, keyed by the lowercased trend-type enum name, is written ahead of
            // the option literal.
            if (plotPropertiesS.ShowTrendLine) javascriptfiletext = this.InitializeRegressionOptions(javascriptfiletext, plotPropertiesS.TrendLineType.ToString().ToLower());
            javascriptfiletext.Append("option = {\n");
            // The title text is the fixed word "Trend"; plotPropertiesS.Title goes only to the
            // note graphic.
            javascriptfiletext = AddtitleOptions(javascriptfiletext, "Trend", plotPropertiesS.Subtitle).Append(",\n");
            if (plotPropertiesS.IsLarge) javascriptfiletext = AddEmptytooltipOptions(javascriptfiletext).Append(",\n");
            else javascriptfiletext = this.AddtooltipOptions(javascriptfiletext).Append(",\n");
            // IsNullOrWhiteSpace already covers null and empty, so only notes with visible text
            // add a graphic.
            if (!String.IsNullOrEmpty(plotPropertiesS.Note) && !String.IsNullOrWhiteSpace(plotPropertiesS.Note)) javascriptfiletext = this.AddNoteGraphic(javascriptfiletext, plotPropertiesS.Note, plotPropertiesS.Title).Append(",\n");
            javascriptfiletext = this.AddDataZoomOptionsHorizontal(javascriptfiletext, new ZoomOptions(0, 100, plotPropertiesS.EnableDataZoom, plotPropertiesS.FilterZoom, true)).Append(",\n");
            javascriptfiletext = this.AddGrid(javascriptfiletext);
            string xAxisLabel = GetXAxisLabel(plotPropertiesS);
            javascriptfiletext = this.AddXAxisOptionsScatter(javascriptfiletext, new AxisOptions(xAxisLabel, plotPropertiesS.ScaleAxes, false, "")).Append(",\n");
            string yAxisLabel = GetYAxisLabel(plotPropertiesS);
            javascriptfiletext = this.AddYAxisOptionsScatterWithFormat(javascriptfiletext, new AxisOptions(yAxisLabel, plotPropertiesS.ScaleAxes, false, ""))
                .Append(",\n");
            if (plotPropertiesS.IncludeCategories)
            {
                // Names are unescaped and joined as "a","b","c" for the legend; an empty
                // CategoriesData would make Aggregate throw.
                var nameString = "\"" + plotPropertiesS.CategoriesData.Select(x => x.UnEscapeString()).Aggregate((a, b) => a + "\",\"" + b) + "\"";
                javascriptfiletext = this.AddlegendOptionsBaseWithScrollData(javascriptfiletext, nameString).Append(",\n");
            }
            if (!plotPropertiesS.IncludeCategories)
            {
                // Without categories, "Data" is added to the caller's list in place, so the loop
                // below still emits a series named Data.
                plotPropertiesS.CategoriesData.Add("Data");
            }
            javascriptfiletext.Append("series:[\n");
            foreach (string ser in plotPropertiesS.CategoriesData)
            {
                var serName = ser.UnEscapeString();
                // Every series points at dataScatter[0] whatever its category, and ChangeYaxisData
                // later replaces only series[0].
                javascriptfiletext = this.AddScatterSeries(javascriptfiletext, plotPropertiesS, $"dataScatter[0]", serName).Append(",\n");
            }
            if (plotPropertiesS.ShowTrendLine)
            {
                javascriptfiletext = AddRegressionLineSeries(javascriptfiletext);
            }

            javascriptfiletext.Append("]\n");
            javascriptfiletext.Append("};\n");
            return javascriptfiletext;
        }

        protected string GetXAxisLabel(ScatterProperties plotPropertiesS)
        {
            // A null or empty label falls back to the field name; a whitespace-only label is kept
            // as is. The y label follows the same rule.
            if (!string.IsNullOrEmpty(plotPropertiesS.XAxisLabel))
            {
                return plotPropertiesS.XAxisLabel;
            }
            else
            {
                return plotPropertiesS.XAxisFieldName;
            }
        }

        protected string GetYAxisLabel(ScatterProperties plotPropertiesS)
        {
            if (!string.IsNullOrEmpty(plotPropertiesS.YAxisLabel))
            {
                return plotPropertiesS.YAxisLabel;
            }
            else
            {
                return plotPropertiesS.YAxisFieldName;
            }
        }

        protected StringBuilder AddGrid(StringBuilder text)
        {
            text.Append(@"grid: {
    top: '30%'
},
");
            return text;
        }

        protected StringBuilder AddScatterSeries(StringBuilder text, ScatterProperties plotProperties, string varname = "data", string name = "'scatter'")
        {
            // name is wrapped in double quotes, so the default "'scatter'" shows with its single
            // quotes inside.
            text.Append(@"{
name: """ + name + @""",
type: 'scatter',
" + @$"symbol: '{plotProperties.PlotSymbol}',
");
            // Large mode fixes the size at 5 and ignores IncludeSize; otherwise IncludeSize takes
            // each point's third element as its size.
            if (plotProperties.IsLarge)
            {
                text.Append(@"symbolSize: 5,
");
            }
            else if (plotProperties.IncludeSize && !plotProperties.IsLarge)
            {
                text.Append(@"symbolSize: function (data) {
return data[2];},
");
            }

            // The data line has no trailing comma, so the large-mode block has to start with one.
            text.Append($"data: {varname}\n");
            if (plotProperties.IsLarge)
            {
                text.Append(@",large: true,
largeThreshold: 2000
");
            }
            text.Append(@"}
");
            return text;
        }
    }
}
