using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using Selmerel.Visualization.PlotProviders;
using Selmerel.Localization;

namespace Selmerel.Visualization;

public class EchartsPlotRendererDataPrep : PlotRenderer
{
    public string num = string.Empty;
    public bool DataPrep = false;
    
    #region Code Generation Methods
    /// <summary>
    /// Code required for rendering, irrespective of whether it is required for the first time or not.
    /// </summary>
    public virtual string GetInitialRenderCode(bool global = false, int columns = 0)
    {
        var script = new StringBuilder();
        script = AddHtmlHeaderStart(script, global);
        script = AddBodyStart(script, global, columns);
        return script.ToString();
    }
        
    /// <summary>
    /// Code required for rendering for the first time.
    /// </summary>
    public virtual string GetIDScriptStartCode(PlotPropertiesBase plotProperties = null, int columns = 0)
    {
        var script = new StringBuilder();
        script = AddStyles(script);
        string id = Guid.NewGuid().ToString();
        script = AddUniqueContainerDiv(script, id, columns);
        script = AddLibraries(script);
        script = AddScriptStart(script);
        script = AddInitCode(script, id);
        return script.ToString();
    }

    public virtual StringBuilder AddContainerDivs(StringBuilder text, string id = "", PlotPropertiesBase plotPropertiesBase = null)
    {
        if (plotPropertiesBase != null && plotPropertiesBase.IsDecisionTree)
        {
            //Added additional styling for the data preview widget.
            text.Append(
                "<div id=\"" + id + "\" style=\"height:80%; width:40%; position: absolute; top: 50%; right: 55%; margin: 0; -ms-transform: translateY(-50%); transform: translateY(-50%); \"></div>\n"); 
        }
        else text.Append("<div id=\"" + id + "\" style=\"height:100%\"></div>\n");
        return text;
    }

    public virtual StringBuilder AddStyles(StringBuilder text)
    {
        text.Append("<style></style>\n");
        return text;
    }

    public virtual string StartEmbedData()
    {
        return "data =[";
    }

    public virtual string StopEmbedData()
    {
        return "];\n";
    }

    public virtual string SetXValues(string[] arr)
    {
        return "data =[";
    }

    public virtual string SetYValues(string[] arr)
    {
        return "data =[";
    }

    public virtual string SetXAxisLabels(string[] columns, List<int> columnNo)
    {
        return null;
    }

    public virtual string SetYAxisLabels()
    {
        return null;
    }

    public virtual string SetRestofOptions(PlotPropertiesBase plotProperties)
    {
        var text = new StringBuilder();
        text = BuildGraphOptions(text, plotProperties);
        text = AssignOptions(text);
        return text.ToString();
    }

    public virtual string AddTooltip()
    {
        return null;
    }

    public virtual string AddToolboxOptions()
    {
        return null;
    }

    public virtual string AddLegend()
    {
        return null;
    }

    public virtual string AddGridAxis(string[] columns)
    {
        return null;
    }

    public virtual string AddDataZoomStackedBar(int columns)
    {
               return null;
    }
       
    public virtual string AddSeries(string category, int[] values, PlotPropertiesBase plotProperties, bool final = false)
    {
        return null;
    }

    public virtual string AddHeatMapData(double[,] Correlation, int column)
    {    
        return null;
    }

    public virtual string StartSeries()
    {
        return null;
    }

    public virtual string EndSeries()
    {
        return null;
    }

    public string SetClosingRenderCode(PlotPropertiesBase plotProperties)
    {

        var script = new StringBuilder();
        if (plotProperties.Error)
        {
            script = AddUpdateDivOptions(script);
            script = AddErrorMessage(script, plotProperties.ErrorMessage);
            script = AddScriptEnd(script);
        }
        else
        {
            script = AddChartResize(script, plotProperties);
            script = AddToolboxCommandMethods(script, plotProperties);
            script = AddScriptEnd(script);
        }
        return script.ToString();
    }

    public string SetClosingBodyHtmlCode(PlotPropertiesBase plotProperties)
    {
        var script = new StringBuilder();
        if (plotProperties.IsDecisionTree) script = AddDecisionTreePng(script, plotProperties);
        script = AddBodyEnd(script);
        script = AddHtmlHeaderEnd(script);
        return script.ToString();
    }

    public string AddDarkModeToggleFunction(PlotPropertiesBase plotProperties)
    {
        var script = new StringBuilder();
        script = AddToggleDarkModeField(script);
        return script.ToString();
    }
        
    private StringBuilder AddDecisionTreePng(StringBuilder javascriptfiletext, PlotPropertiesBase plotProperties)
    {
        javascriptfiletext.Append("<img src=\"" + WebUtility.HtmlEncode(plotProperties.PngPath) + "\" width=\"50%\" height=\"100%\" align=\"right\">\n");
        return javascriptfiletext;
    }

    protected virtual StringBuilder AddToolboxCommandMethods(StringBuilder javascriptfiletext, PlotPropertiesBase plotProperties)
    {
        javascriptfiletext = AddRefreshChart(javascriptfiletext);
        javascriptfiletext = AddPreserveOptions(javascriptfiletext);
        if (plotProperties.SupportsLegends)
        {
            javascriptfiletext = AddToggleLegends(javascriptfiletext);
            javascriptfiletext = AddSelectAllLegends(javascriptfiletext);
            javascriptfiletext = AddUnselectAllLegends(javascriptfiletext);
        }
        if (plotProperties.SupportsScaling)
        {
            javascriptfiletext = AddScaleAxes(javascriptfiletext);
        }
        if (plotProperties.SupportsDataZoom)
        {
            javascriptfiletext = AddToggleZoomOptions(javascriptfiletext);
        }

        if (plotProperties.HasXLabels || plotProperties.HasYLabels)
        {
            javascriptfiletext = AddAxisLabels(javascriptfiletext);
        }
        if (plotProperties is ISupportsTreeDataset)
        {
            javascriptfiletext = AddHideToolbox(javascriptfiletext);
        }
        if (plotProperties.plotType == PlotType.Bar || plotProperties.plotType == PlotType.StackedBarDataPrep || plotProperties.plotType == PlotType.Histogram)
        {
            javascriptfiletext = AddTogglePlotLabels(javascriptfiletext);
        }
        if (plotProperties.plotType == PlotType.Bar)
        {
            javascriptfiletext = AddBarLineToggleFunctions(javascriptfiletext);
        }
        if(plotProperties.plotType == PlotType.StackedBarDataPrep)
        {
            javascriptfiletext = AddTileStackToggleFunctions(javascriptfiletext);
        }
        javascriptfiletext = AddToggleDarkMode(javascriptfiletext);
        return javascriptfiletext;
    }
        
    private StringBuilder AddAxisLabels(StringBuilder javascriptfiletext)
    {
        javascriptfiletext = AddToggleAxisLabels(javascriptfiletext);
        javascriptfiletext = AddToggleXAxisLabels(javascriptfiletext);
        javascriptfiletext = AddToggleYAxisLabels(javascriptfiletext);
        return javascriptfiletext;
    }
    #endregion
        
    #region D3 methods

    public virtual string WriteData(string[] Column1, List<double> Column2,
        PlotPropertiesBase plotProperties)
    {
        return null;
    }

    #endregion
        
    #region ECharts methods

    public virtual string GetSingleDataRecord(object[] obj, PlotPropertiesBase plotProperties)
    {
        var script = new StringBuilder();
        if (obj.Length > 1)
        {
            script.Append("[");
        }
        for (int i = 0; i < obj.Length; i++)
        {
            if (obj[i] == null)
            {
                continue;
            }
            if (i == 0)
            {
                script.Append(obj[i]);
            }
            else
            {
                script.Append("," + obj[i]?.ToString());
            }
        }
        if (obj.Length > 1)
        {
            script.Append("]");
        }
        script.Append(",");
        return script.ToString();
    }

    public virtual string WriteNumericFieldsScatter(string[] columns, List<int> numericColumnIndexes, int index)
    {
        return null;
    }
        
    public virtual StringBuilder CreateCustomRenderItem(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        return null;
    }

    public virtual StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        return null;
    }
    #endregion
        
    #region Common methods
    public StringBuilder AddHideToolbox(StringBuilder text)
    {
        text.Append("function HideToolbox(){\n  option.toolbox.show = false;\n  myChart"+ num + ".setOption({\n      toolbox: {\n          show: false\n      }\n  });\n}\n");
        return text;

    }
    #endregion
        
    #region Utility methods
    protected StringBuilder AddData(StringBuilder javascriptfiletext, string data, string varname = "data") =>
        javascriptfiletext.Append($"var {varname} = {data};\n");

    private static string JsString(string value) =>
        JavaScriptEncoder.Default.Encode(value ?? string.Empty);

    protected StringBuilder AddScriptStart(StringBuilder text)
    {
        text.Append("<script type=\"text/javascript\">\n");
        return text;
    }

    public StringBuilder AddScriptEnd(StringBuilder text)
    {
        text.Append("</script>\n");
        return text;
    }

    public virtual string AddScriptEnd()
    {
        return null;
    }
        
    protected StringBuilder AddDataEnd(StringBuilder text)
    {
        text.Append("];\n");
        return text;
    }

    private StringBuilder AddUpdateDivOptions(StringBuilder text)
    {
        text.Append("dom"+ num + ".style.justifyContent = 'center';\ndom"+ num + ".style.align = 'center';\ndom"+ num + ".style.display = 'flex';\ndom"+ num + ".style.alignItems = 'center';\n");
        return text;
    }

    private StringBuilder AddErrorMessage(StringBuilder text, string message)
    {
        text.Append("dom" + num + ".innerHTML = \"<h1 style =\\\"margin: 0; font-family: sans-serif; font-size: 15px; color: #333333\\\">"+ JsString(WebUtility.HtmlEncode(message))+"</h1>\"; \n");
        return text;
    }

    protected virtual StringBuilder AssignOptions(StringBuilder text)
    {
        text.Append("if (option && typeof option === \"object\") {\n    myChart"+ num + ".setOption(option, true);\n}\n");
        return text;
    }

    protected virtual StringBuilder AddChartResize(StringBuilder text, PlotPropertiesBase plotProperties)
    {
        if (plotProperties.plotType == PlotType.Pie)
        {
            text.Append("$(window).resize(function() {\n    if(myChart"+ num + " != null && myChart"+ num +" != undefined) {\n        myChart"+ num +".resize();\n    }\n});\n");
        }
        else text.Append("$(window).resize(function() {\n    if(myChart"+ num + " != null && myChart"+ num + " != undefined) {\n        myChart"+ num + ".resize();\n    }\n});\n");
        
        return text;
    }

    protected StringBuilder AddBackToolbox(StringBuilder text)
    {
        text.Append("        myTool1: {\n            show: false,\n            title: 'Back',\n            icon: 'path://M11.739,13.962c-0.087,0.086-0.199,0.131-0.312,0.131c-0.112,0-0.226-0.045-0.312-0.131l-3.738-3.736c-0.173-0.173-0.173-0.454,0-0.626l3.559-3.562c0.173-0.175,0.454-0.173,0.626,0c0.173,0.172,0.173,0.451,0,0.624l-3.248,3.25l3.425,3.426C11.911,13.511,11.911,13.789,11.739,13.962 M18.406,10c0,4.644-3.763,8.406-8.406,8.406S1.594,14.644,1.594,10S5.356,1.594,10,1.594S18.406,5.356,18.406,10 M17.521,10c0-4.148-3.373-7.521-7.521-7.521c-4.148,0-7.521,3.374-7.521,7.521c0,4.148,3.374,7.521,7.521,7.521C14.147,17.521,17.521,14.148,17.521,10',\n            onclick: function (){\n                MoveBack();\n            }\n        }");
        return text;
    }

    protected StringBuilder AddResetZoomToolbox(StringBuilder text)
    {
        text.Append(
            "        myTool2: {\n            show: true,\n            title: 'Reset',\n            icon: 'path://M12.319,5.792L8.836,2.328C8.589,2.08,8.269,2.295,8.269,2.573v1.534C8.115,4.091,7.937,4.084,7.783,4.084c-2.592,0-4.7,2.097-4.7,4.676c0,1.749,0.968,3.337,2.528,4.146c0.352,0.194,0.651-0.257,0.424-0.529c-0.415-0.492-0.643-1.118-0.643-1.762c0-1.514,1.261-2.747,2.787-2.747c0.029,0,0.06,0,0.09,0.002v1.632c0,0.335,0.378,0.435,0.568,0.245l3.483-3.464C12.455,6.147,12.455,5.928,12.319,5.792 M8.938,8.67V7.554c0-0.411-0.528-0.377-0.781-0.377c-1.906,0-3.457,1.542-3.457,3.438c0,0.271,0.033,0.542,0.097,0.805C4.149,10.7,3.775,9.762,3.775,8.76c0-2.197,1.798-3.985,4.008-3.985c0.251,0,0.501,0.023,0.744,0.069c0.212,0.039,0.412-0.124,0.412-0.34v-1.1l2.646,2.633L8.938,8.67z M14.389,7.107c-0.34-0.18-0.662,0.244-0.424,0.529c0.416,0.493,0.644,1.118,0.644,1.762c0,1.515-1.272,2.747-2.798,2.747c-0.029,0-0.061,0-0.089-0.002v-1.631c0-0.354-0.382-0.419-0.558-0.246l-3.482,3.465c-0.136,0.136-0.136,0.355,0,0.49l3.482,3.465c0.189,0.186,0.568,0.096,0.568-0.245v-1.533c0.153,0.016,0.331,0.022,0.484,0.022c2.592,0,4.7-2.098,4.7-4.677C16.917,9.506,15.948,7.917,14.389,7.107 M12.217,15.238c-0.251,0-0.501-0.022-0.743-0.069c-0.212-0.039-0.411,0.125-0.411,0.341v1.101l-2.646-2.634l2.646-2.633v1.116c0,0.174,0.126,0.318,0.295,0.343c0.158,0.024,0.318,0.034,0.486,0.034c1.905,0,3.456-1.542,3.456-3.438c0-0.271-0.032-0.541-0.097-0.804c0.648,0.719,1.022,1.659,1.022,2.66C16.226,13.451,14.428,15.238,12.217,15.238',\n            onclick: function (params){\n                ResetZoom(params);\n            }\n        }");
        return text;
    }

    protected StringBuilder AddNoteToolbox(StringBuilder text, string note)
    {
        text.Append($@"        myTool3: {{
            show: true,
            title: ""Note: {JsString(WebUtility.HtmlEncode(note))}"",
            icon: 'path://M17.211,3.39H2.788c-0.22,0-0.4,0.18-0.4,0.4v9.614c0,0.221,0.181,0.402,0.4,0.402h3.206v2.402c0,0.363,0.429,0.533,0.683,0.285l2.72-2.688h7.814c0.221,0,0.401-0.182,0.401-0.402V3.79C17.612,3.569,17.432,3.39,17.211,3.39M16.811,13.004H9.232c-0.106,0-0.206,0.043-0.282,0.117L6.795,15.25v-1.846c0-0.219-0.18-0.4-0.401-0.4H3.189V4.19h13.622V13.004z',
        }}");
        return text;
    }

    protected StringBuilder AddToolboxTooltip(StringBuilder text)
    {
        text.Append("    showTitle: false,\n    tooltip: {\n        confine: 'true',\n        show: true,\n        formatter: function(param) {\n             return '<div>' + param.title + '</div>';\n         },\n         backgroundColor: '#222',\n        textStyle: {\n            fontSize: 12,\n        },\n        extraCssText: 'box-shadow: 0 0 3px rgba(0, 0, 0, 0.3); padding-left: 100px;'\n    }");
        return text;
    }

    protected StringBuilder AddNoteGraphic(StringBuilder text, string note, string title)
    {
        if (note.Length > 85)
        {
            note = WebUtility.HtmlEncode(note.Substring(0, 75)) + "<br>" + WebUtility.HtmlEncode(note.Substring(75, note.Length - 75));
        }
        else
        {
            note = WebUtility.HtmlEncode(note);
        }

        text.Append($@"graphic: {{
    type: 'text',
    left: 'center',
    top: 15,
    style: {{
        text: ""{JsString(title)}""
    }},
    scaleX: 1.5,
    scaleY: 1.5,
    invisible: true,
    tooltip: {{
        confine: 'true',
        show: true,
        position: 'bottom',
        formatter: function(param) {{
            return ""Note: {JsString(note)}"";
        }}
    }}
}}");
        return text;
    }

    protected StringBuilder AddMultipleLineSeries(StringBuilder text, string[] values, string[] names)
    {
        text.Append($@"series:[
");
        for (int i = 0; i < values.Length; i++)
        {
            text = AddLineSeries(text, names[i], values[i]).Append(",\n");
        }

        text.Append(@"]
");
        return text;
    }

    protected StringBuilder AddLineSeries(StringBuilder text, string name, string values)
    {
        text.Append($"{{\n    name: {name},\n    type: 'line',\n    data: [{values}]\n}}\n");
        return text;
    }

    protected StringBuilder AddLineSeriesBase(StringBuilder text, string name, string data)
    {
        text.Append($@"{{
    name: ""{JsString(name)}"",
    type: 'line',
    data: {data}
}}
");
        return text;
    }
        
    protected StringBuilder AddScatterSeriesBase(StringBuilder text, string name, string data)
    {
        text.Append($@"{{
    name: ""{JsString(name)}"",
    type: 'scatter',
    data: {data}
}}
");
        return text;
    }

    protected StringBuilder AddRegressionLineSeries(StringBuilder text)
    {
        text.Append($@"{{
name: 'line',
type: 'line',
showSymbol: false,
data: myRegression.points,
markPoint: {{
itemStyle: {{
color: 'transparent'
}},
label: {{
show: false,
position: 'left',
formatter: myRegression.expression,
color: '#333',
fontSize: 14
}},
data: [{{
coord: myRegression.points[myRegression.points.length - 1]
}}]
}}
}}
");
        return text;
    }

    protected StringBuilder AddXAxisOptions(StringBuilder text, AxisOptions options)
    {
        text.Append($@"xAxis: {{
    type: 'value',
    splitLine: {{
            lineStyle: {{
            type: 'dashed'
        }}
    }},
    name: ""{JsString(options.Name)}"",
    nameLocation: 'middle',
    nameGap: 25
}}");
        return text;
    }

    protected StringBuilder AddXAxisOptionsScatter(StringBuilder text, AxisOptions options)
    {
        text.Append($@"xAxis: {{
    splitLine: {{
            lineStyle: {{
            type: 'dashed'
        }}
    }},
    nameTextStyle: {{
      color: '#505671',
      fontWeight: 'bold',
    }}
,    scale: {options.Scale.ToString().ToLower()},
    name: ""{JsString(options.Name)}"",
    nameLocation: 'middle',
    nameGap: 25
}}
");
        return text;
    }

    protected StringBuilder AddXAxisOptionsWithInterval(StringBuilder text, AxisOptions options, string showSplit = "true")
    {
        text.Append($@"xAxis: {{
 type: 'value',
 min: min,
 max: max,
 interval: interval,
 splitLine:{{
 show: {showSplit}
 }},
 axisLabel:{{
 rotate: 45,
 show: true,
 }},
 name: ""{JsString(options.Name)}"",
 nameLocation: 'middle',
 nameGap: 25
}}");
        return text;
    }

    protected StringBuilder AddXAxisOptionsWithDataVariable(StringBuilder text, AxisOptions options)
    {
        text.Append($@"xAxis: {{
    type: 'category',
    data: {options.Data},
    boundaryGap: true,
    splitLine: {{
        lineStyle: {{
            type: 'dashed'
        }}
    }},
    name: ""{JsString(options.Name)}"",
    nameLocation: 'middle',
    nameGap: 25
}}
");
        return text;
    }

    protected StringBuilder AddXAxisOptionsWithDataV(StringBuilder text, AxisOptions options)
    {
        text.Append($"xAxis: {{\n    type: 'value',\n    data: [{options.Data}],\n    boundaryGap: false,\n    splitLine: {{\n        lineStyle: {{\n            type: 'dashed'\n        }}\n    }},\n    name: \"{JsString(options.Name)}\",\n    nameLocation: 'middle',\n    nameGap: 25\n}}\n");
        return text;
    }

    protected StringBuilder AddXAxisOptionsWithDataBase(StringBuilder text, string data, string xaxis)
    {
        text.Append($@"xAxis: {{
    type: 'category',
    data: {data},
    name: ""{JsString(xaxis)}"",
    nameLocation: 'middle',
    nameGap: 25
}}
");
        return text;
    }

    protected StringBuilder AddXAxisOptionsWithNoBoundary(StringBuilder text, AxisOptions options)
    {
        text.Append($"xAxis: {{\n    type: 'value',\n    data: [{options.Data}],\n    splitLine: {{\n        lineStyle: {{\n            type: 'dashed'\n        }}\n    }},\n    name: \"{JsString(options.Name)}\",\n    nameLocation: 'middle',\n    nameGap: 25\n}}\n");
        return text;
    }

    protected StringBuilder AddXAxisOptionsBaseCategory(StringBuilder text, AxisOptions options)
    {
        text.Append($@"xAxis: {{
    type: 'category',
    name: ""{JsString(options.Name)}"",
    nameLocation: 'middle',
    nameGap: 25
}}");
        return text;
    }

    protected StringBuilder AddXAxisOptionsBaseValue(StringBuilder text, AxisOptions options)
    {
        text.Append($@"xAxis: {{
    type: 'value',
    inverse: {options.Inverse.ToString().ToLower()},
    name: ""{JsString(options.Name)}"",
    nameLocation: 'middle',
    nameGap: 25
}}");
        return text;
    }

    protected StringBuilder AddXAxisOptionsBaseWithFormat(StringBuilder text, AxisOptions options)
    {
        text.Append($@"xAxis: {{
    type: 'value',
    inverse: {options.Inverse.ToString().ToLower()},
    name: ""{JsString(options.Name)}"",
    nameLocation: 'middle',
    nameGap: 25,
    axisLabel: {{
        formatter: function(value,index){{
            let val = value;
            if (Math.abs(value) >= 1000000000) {{
                val = value/1000000000 + 'B';
            }}
            else if (Math.abs(value) >= 1000000) {{
                val = value/1000000 + 'M';
            }}
            else if (Math.abs(value) >= 1000) {{
                val = value/1000 + 'K';
            }}
            else if (Math.abs(value) < 1000) {{
                val = value;
            }}
            return val;
        }}
    }}
}}");
        return text;
    }

    protected StringBuilder AddXAxisOptionsBaseWithGridIndex(StringBuilder text, int index, string xaxis, int visibleIndex = -1, string data = "null")
    {
        text.Append("xAxis: [\n");
        for (int i = 0; i < index; i++)
        {
            string visible = visibleIndex == i ? "true" : "false";
            text.Append($@"{{
    type: 'category',
    gridIndex: {i},
    data: {data},
    axisLabel: {{
        show: {visible}
    }},
    name: ""{JsString(xaxis)}"",
    nameLocation: 'middle',
    nameGap: 25
}},
");
        }
        text.Append("]");
        return text;
    }
        
    protected StringBuilder AddYAxisOptions(StringBuilder text, AxisOptions options)
    {
        text.Append($@"yAxis: {{
    type: 'value',
    inverse: {options.Inverse.ToString().ToLower()},
    splitLine: {{
        lineStyle: {{
            type: 'dashed'
        }}
    }},
    name: ""{JsString(options.Name)}"",
    nameLocation: 'middle',
    nameGap: 40
}}");
        return text;
    }

    protected StringBuilder AddYAxisOptionsWithFormat(StringBuilder text, AxisOptions options)
    {
        text.Append($@"yAxis: {{
    type: 'value',
    inverse: {options.Inverse.ToString().ToLower()},
    splitLine: {{
        lineStyle: {{
            type: 'dashed'
        }}
    }},
    scale: {options.Scale.ToString().ToLower()},
    name: ""{JsString(options.Name)}"",
    nameLocation: 'middle',
    nameGap: 50,
    axisLabel: {{
        formatter: function(value,index){{
            let val = value;
            if (Math.abs(value) >= 1000000000) {{
                val = value/1000000000 + 'B';
            }}
            else if (Math.abs(value) >= 1000000) {{
                val = value/1000000 + 'M';
            }}
            else if (Math.abs(value) >= 1000) {{
                val = value/1000 + 'K';
            }}
            else if (Math.abs(value) < 1000) {{
                val = value;
            }}
            return val;
        }}
    }}
}}
");
        return text;
    }
        
    protected StringBuilder AddYAxisOptionsScatter(StringBuilder text, AxisOptions options)
    {
        text.Append($@"yAxis: {{
    splitLine: {{
        lineStyle: {{
            type: 'dashed'
        }}
    }},
    name: ""{JsString(options.Name)}"",
    nameLocation: 'middle',
    nameGap: 40
}}
");
        return text;
    }

    protected StringBuilder AddYAxisOptionsScatterWithFormat(StringBuilder text, AxisOptions options)
    {
        text.Append($@"yAxis: {{
    splitLine: {{
        lineStyle: {{
            type: 'dashed'
        }}
    }},
    nameTextStyle: {{
      color: '#505671',
      fontWeight: 'bold',
    }}
,    scale: {options.Scale.ToString().ToLower()},
    name: ""{JsString(options.Name)}"",
    nameLocation: 'middle',
    nameGap: 28,
    axisLabel: {{
        formatter: function(value,index){{
            let val = value;
            if (Math.abs(value) >= 1000000000) {{
                val = value/1000000000 + 'B';
            }}
            else if (Math.abs(value) >= 1000000) {{
                val = value/1000000 + 'M';
            }}
            else if (Math.abs(value) >= 1000) {{
                val = value/1000 + 'K';
            }}
            else if (Math.abs(value) < 1000) {{
                val = value;
            }}
            return val;
        }}
    }}
}}");
        return text;
    }

    protected StringBuilder AddYAxisOptionsBase(StringBuilder text, AxisOptions options)
    {
        text.Append($@"yAxis: {{
    type: 'value',
    inverse: {options.Inverse.ToString().ToLower()},
    splitLine:{{
        show: false
    }},
    name: ""{JsString(options.Name)}"",
    nameLocation: 'middle',
    nameGap: 40
}}");
        return text;
    }

    protected StringBuilder AddYAxisOptionsBaseWithFormat(StringBuilder text, AxisOptions options)
    {
        text.Append($@"yAxis: {{
    type: 'value',
    inverse: {options.Inverse.ToString().ToLower()},
    name: """",
    nameLocation: 'middle',
    nameGap: 50,
    axisLine: {{
      show: true
    }},
    axisLabel: {{
        formatter: function(value,index){{
            let val = value;
            if (Math.abs(value) >= 1000000000) {{
                val = value/1000000000 + 'B';
            }}
            else if (Math.abs(value) >= 1000000) {{
                val = value/1000000 + 'M';
            }}
            else if (Math.abs(value) >= 1000) {{
                val = value/1000 + 'K';
            }}
            else if (Math.abs(value) < 1000) {{
                val = value;
            }}
            return val;
        }}
    }}
}}");
        return text;
    }

    protected StringBuilder AddYAxisOptionsBaseWithGridIndex(StringBuilder text, int index)
    {
        text.Append("yAxis: [\n");
        for (int i = 0; i < index; i++)
        {
            text.Append($"{{type: 'value', gridIndex: {i}}},\n");
        }
        text.Append("]");
        return text;
    }
        
    protected StringBuilder AddDataZoomOptionsHorizontal(StringBuilder text, ZoomOptions options)
    {
        string filter = (options.Filter ? "" : "none");
        bool enable = options.Enable;
        bool detailShow = options.ShowDetails;
        text.Append($@"dataZoom: [{{
    start: {options.Start},
    end: {options.End},
    show: data.length > 1,
    type: 'slider',
    filterMode: '{filter}',
    showDataShadow: false,
    showDetail: {detailShow.ToString().ToLower()},
    handleIcon: 'path://M10.7,11.9H9.3c-4.9,0.3-8.8,4.4-8.8,9.4c0,5,3.9,9.1,8.8,9.4h1.3c4.9-0.3,8.8-4.4,8.8-9.4C19.5,16.3,15.6,12.2,10.7,11.9z M13.3,24.4H6.7V23h6.6V24.4z M13.3,19.6H6.7v-1.4h6.6V19.6z',
    handleSize: '80%',
    height: 15,
    bottom: 10,
}},{{
    type: 'inside',
    start: {options.Start},
    end: {options.End},
    disabled: {(!enable).ToString().ToLower()}
}}]");
        return text;
    }

    protected StringBuilder AddDataZoomOptionsBar(StringBuilder text, ZoomOptions options)
    {
        text.Append(@"dataZoom: [{
    type: 'slider',
    xAxisIndex: 0,
    filterMode: 'weakFilter',
    height: 15,
    bottom: 10,
    start: 0,
    end: 100,
    handleIcon:
      'path://M10.7,11.9H9.3c-4.9,0.3-8.8,4.4-8.8,9.4c0,5,3.9,9.1,8.8,9.4h1.3c4.9-0.3,8.8-4.4,8.8-9.4C19.5,16.3,15.6,12.2,10.7,11.9z M13.3,24.4H6.7V23h6.6V24.4z M13.3,19.6H6.7v-1.4h6.6V19.6z',
    handleSize: '80%',
    showDetail: false,
    show: data.length > 1
  },
  {
    type: 'inside',
    id: 'insideX',
    xAxisIndex: 0,
    filterMode: 'weakFilter',
    start: 0,
    end: 26,
    zoomOnMouseWheel: false,
    moveOnMouseMove: true
  }]");
        return text;
    }

    protected StringBuilder AddDataZoomOptionsBarHorizontal(StringBuilder text, ZoomOptions options)
    {
        bool enable = options.Enable;
        bool detailShow = options.ShowDetails;
        text.Append($@"dataZoom: [{{
    show: {enable.ToString().ToLower()},
    start: {options.Start},
    end: {options.End},
    yAxisIndex: 0,
    showDataShadow: false,
    width: 5,
    handleSize: '350%',
    left: 15,
    showDetail: {detailShow.ToString().ToLower()}}},{{
    type: 'inside',
    start: {options.Start},
    end: {options.End},
    disabled: {(!enable).ToString().ToLower()},
    yAxisIndex: 0
}}]");
        return text;
    }

    protected StringBuilder AddDataZoomOptionsVertical(StringBuilder text)
    {
        text.Append(@"dataZoom: [{
    show: true,
    yAxisIndex: 0,
    filterMode: 'empty',
    width: 30,
    height: '80%',
    showDataShadow: false,
    left: '93%'
}]");
        return text;
    }

    protected StringBuilder AssignResetZoomEvent(StringBuilder text, ZoomOptions options)
    {
        text.Append("function ResetZoom(params){\n"
                    +$"    option.dataZoom[0].start = {options.Start};\n"
                    +$"    option.dataZoom[0].end = {options.End};\n"
                    +$"    option.dataZoom[1].start = {options.Start};\n"
                    +$"    option.dataZoom[1].end = {options.End};\n"
                    +$"    myChart{num}.setOption(option, true);\n"
                    +@"    if ('legend' in params.option){
        PreserveLegends(params.option);
    }
}
");
            text = AddPreserveLegends(text);
            return text;
        }
        
        protected StringBuilder AddPreserveLegends(StringBuilder text)
        {
            text.Append("function PreserveLegends(option) {\n" +
                        "    selected = option.legend[0].selected;\n" +
                        "    const selectedArray = Object.entries(selected);\n" +
                        "    const unchecked = selectedArray.filter(([key, value]) => value == false);\n" +
                        "    const uncheckedObject = Object.fromEntries(unchecked);\n" +
                        "    unchecked_legends = Object.keys(uncheckedObject);\n" +
                        "    if (unchecked_legends !== null && unchecked_legends.length != 0){\n" +
                        "        unchecked_legends.forEach(function(legend){\n" +
                        $"            myChart{num}.dispatchAction({{\n" +
                        "                type: 'legendUnSelect',\n" +
                        "                name: legend\n" +
                        "            })\n" +
                        "        })\n" +
                        "    }\n" +
                        "}\n");
            return text;
        }

        protected StringBuilder AssignZoomLimitEvent(StringBuilder text)
        {
            text.Append("if (option && typeof option === \"object\") {\n"
                        + " myChart"+ num + ".on('dataZoom', function (evt) {\n"
                        +" let current_options = myChart"+ num + ".getOption();\n"
                        +$"    if ('batch' in evt) {{\n        if (evt.batch[0].end - evt.batch[0].start < 5) {{\n            option.dataZoom[0].start = prevZoomStart;\n      \t     option.dataZoom[0].end = prevZoomEnd;\n            option.dataZoom[1].start = prevZoomStart;\n      \t     option.dataZoom[1].end = prevZoomEnd;\n            myChart{num}.setOption(option, true);\n            PreserveOptions(current_options);\n        }}\n        else {{\n      \t     prevZoomStart = evt.batch[0].start;\n            prevZoomEnd = evt.batch[0].end;\n        }}\n    }}\n    else{{\n        if (evt.end - evt.start < 5) {{\n            option.dataZoom[0].start = prevZoomStart;\n      \t     option.dataZoom[0].end = prevZoomEnd;\n            option.dataZoom[1].start = prevZoomStart;\n      \t     option.dataZoom[1].end = prevZoomEnd;\n            PreserveOptions(current_options);\n            myChart{num}.setOption(option, true);\n        }}\n        else{{\n            prevZoomStart = evt.start;\n            prevZoomEnd = evt.end;\n        }}\n    }}\n }});\n}}\n");
            return text;
        }
        
        protected StringBuilder AssignZoomLimitEventWithRange(StringBuilder text)
        {
            text.Append("if (option && typeof option === \"object\") {\n"
                        + " myChart"+ num + ".on('dataZoom', function (evt) {\n"
                        + "    if ('batch' in evt) {\n"
                        + "        if (evt.batch[0].end - evt.batch[0].start < 5 || RangeOutOfBound()) {\n"
                        + "            option.dataZoom[0].start = prevZoomStart;\n      \t     option.dataZoom[0].end = prevZoomEnd;\n            option.dataZoom[1].start = prevZoomStart;\n      \t     option.dataZoom[1].end = prevZoomEnd;\n            myChart"+ num + ".setOption(option, true);\n"
                        + "        }\n        else {\n      \t     prevZoomStart = evt.batch[0].start;\n            prevZoomEnd = evt.batch[0].end;\n        }\n    }\n"
                        + "    else{\n        if (evt.end - evt.start < 5 || RangeOutOfBound()) {\n"
                        + "            option.dataZoom[0].start = prevZoomStart;\n      \t     option.dataZoom[0].end = prevZoomEnd;\n            option.dataZoom[1].start = prevZoomStart;\n      \t     option.dataZoom[1].end = prevZoomEnd;\n            myChart"+ num + ".setOption(option, true);\n"
                        + "        }\n        else{\n            prevZoomStart = evt.start;\n            prevZoomEnd = evt.end;\n        }\n    }\n });\n}\n");
            return text;
        }

        protected StringBuilder AddtitleOptions(StringBuilder text, string title, string subtitle)
        {
            text.Append($"title: {{\n    text: \"{JsString(title)}\"," +
                        "    textStyle: {" +
                        "      color: '#505671',\n" +
                        "      fontWeight: 'bold'," +
                        "    },\n" +
                        $"    subtext: \"{JsString(subtitle)}\",\n    left: 'center',\n    padding: 0,\n    top: 10\n}}\n");
            return text;
        }

        private StringBuilder AddColor(StringBuilder text, int red, int green, int blue)
        {
            text.Append($"color: ['rgb({red}, {green}, {blue})']\n");
            return text;
        }

        protected StringBuilder AddEmptytooltipOptions(StringBuilder text)
        {
            text.Append("tooltip: {}\n");
            return text;
        }

        protected StringBuilder AddtooltipOptions(StringBuilder text)
        {
            text.Append("tooltip: " +
                        "{\nconfine: 'true',\ntrigger: 'axis',\naxisPointer: {\ntype: 'cross'\n},\nformatter: function (params) {\n" +
                        "var colorSpan = color => '<span style=\"display:inline-block;margin-right:5px;border-radius:10px;width:9px;height:9px;background-color:' + color + '\"></span>';\n" +
                        "let rez = \"\";\nparams.forEach(item => {\nif(item.data != null){\ndat = item.data.map(d => Math.round((d + Number.EPSILON) * 100) / 100);\nlet regressionStr = '';\nif (item.seriesName === \"line\" && \"myRegression\" in window) {\n  regressionStr += '<br> Equation: ' + myRegression.expression;\n}\nvar xx = '<p>'   + colorSpan(item.color) + ' ' + item.seriesName + '<br> x: ' + dat[0] + ', y: ' + dat[1] + regressionStr + '</p>';\nif (!rez.includes(xx))    rez += xx;\n}\n});\nreturn rez;\n}\n}\n");
            return text;
        }
        
        protected StringBuilder AddtooltipOptionsBase(StringBuilder text)
        {
            text.Append(@"tooltip: {
  confine: 'true',
  formatter: function(params){
    if (params.value.length < 20) {
      let tt = `${params.marker} ${params.name} <br>`;
      let i = 0;
      params.value.forEach(element => {
        tt += `${data[i].name}: ${element} <br>`;
        i++;
      });
      return tt;
    }
    else{
      return `${params.marker} ${params.name}`;
    }
  }
}");
            return text;
        }

        protected StringBuilder AddtooltipOptionsOnAxis(StringBuilder text)
        {
            text.Append("tooltip: " +
                        "{     confine: 'true',\n    trigger: 'axis',\n    axisPointer: {\n        type: 'cross'\n    }\n}");
            return text;
        }
        
        protected StringBuilder AddtooltipOptionsOnItem(StringBuilder text)
        {
            text.Append("tooltip: " +
                        "{     confine: 'true',\n    trigger: 'item',\n    axisPointer: {\n        type: 'cross'\n    }\n}");
            return text;
        }

        protected StringBuilder AddlegendOptions(StringBuilder text, string legenddata)
        {
            text.Append("legend: {\n" +
                        $"    data: [{legenddata}],\n" +
                        "    bottom: 20\n" +
                        "}\n");
            return text;
        }

        protected StringBuilder AddlegendOptionsScroll(StringBuilder text, string legenddata)
        {
            text.Append("legend: {\n" +
                        "type: 'scroll',\n" +
                        $"data: [{legenddata}],\n" +
                        "bottom: 20\n" +
                        "}\n");
            return text;
        }

        protected StringBuilder AddlegendOptionsBase(StringBuilder text)
        {
            text.Append("legend: {\n    bottom: 5\n}");
            return text;
        }
        
        protected StringBuilder AddlegendOptionsBaseWithScrollBottom(StringBuilder text)
        {
            text.Append("legend: {\n    bottom: 5,\n    type: 'scroll'\n}");
            return text;
        }

        protected StringBuilder AddlegendOptionsBaseWithScrollTop(StringBuilder text)
        {
            text.Append(@"legend: {
    top: 50,
    type: 'scroll',
    padding: 0,
    width: '95%',
    textStyle: {
        fontSize: '10'    }
}");
            return text;
        }

        protected StringBuilder AddlegendOptionsBaseWithScrollData(StringBuilder text, string legenddata)
        {
            text.Append(@"legend: {
    top: 50,
    left: 'left',
    type: 'scroll',
    orient: 'vertical',
    show: true,
    formatter: function(name){
      let newname = name;
        if (name.length >= 15){
          newname = name.substring(0, 8).concat('..');
        }
        if (window.innerWidth < 1400 && name.length >= 8){
          newname = name.substring(0, 5).concat('..');
        }
        if (window.innerWidth < 1200 && name.length > 5){
          newname = name.substring(0, 3).concat('..');
        }
        if (window.innerWidth < 800 && name.length > 5 ){
          newname = name.substring(0, 1).concat('..');
        }
      return newname;
    },
    data: [" + $"{legenddata}" + @"],
    tooltip: {
      confine: 'true',
      show: true
    }
}
");
            return text;
        }

        protected StringBuilder AddlegendOptionsWithVerticalScroll(StringBuilder text)
        {
            text.Append(@"legend: {
    top: 50,
    right: 10,
    type: 'scroll',
    orient: 'vertical',
    show: true,
    formatter: function(name){
      let newname = name;
        if (name.length >= 15){
          newname = name.substring(0, 8).concat('..');
        }
        if (window.innerWidth < 1400 && name.length >= 8){
          newname = name.substring(0, 5).concat('..');
        }
        if (window.innerWidth < 1200 && name.length > 5){
          newname = name.substring(0, 3).concat('..');
        }
        if (window.innerWidth < 750 && name.length > 3){
          newname = name.substring(0, 1).concat('..');
        }
      return newname;
    },
    tooltip: {
      confine: 'true',
      show: true
    }
}");
            return text;
        }
        
        protected StringBuilder InitializeRegressionOptions(StringBuilder text, string regressiontype, string Data)
        {
            text.Append("var myRegression = ecStat.regression('" + regressiontype + "', " + Data + ");\n");
            text.Append("myRegression.points.sort(function(a, b) {\n");
            text.Append("return a[0] - b[0];\n");
            text.Append("});\n");
            return text;
        }

        protected StringBuilder InitializeRegressionOptions(StringBuilder text, string regressiontype)
        {
            text.Append($"var regressionType = '{regressiontype}';\n");
            text.Append("var myRegression = GetRegressionPoints(regressionType);\n");
            text.Append("AddRegressionOption();\n");
            return text;
        }

        protected StringBuilder InsertData(StringBuilder text, string datavalues)
        {
            text.Append($"var data = [{datavalues}];\n");
            return text;
        }

        protected StringBuilder AddInitCode(StringBuilder text, string containerid)
        {
            text.Append("var dom"+ num + " = document.getElementById(\"" + containerid + "\");\n" +
                        $"var isLightMode = {IsLightMode.ToString().ToLower()};\n" +
                        $"var myChart{num} = echarts.init(dom{num});\n"+
                        "var app = {};\n");
            return text;
        }
        
        protected StringBuilder AddInitCodeWithTheme(StringBuilder text, string containerid, string theme)
        {
            text.Append($"var dom{num} = document.getElementById(\"" + containerid + "\");\n" +
                        $"var myChart{num} = echarts.init(dom{num}, theme = '{theme}');\n"+
                        "var app = {};\noption = null;\n");
            return text;
        }

        protected StringBuilder AddHtmlHeaderStart(StringBuilder text, bool global = false)
        {
            if (global) text.Append(@"<!DOCTYPE html>
<html style=""height: 98%"">
<head>
<meta charset=""utf-8"">
</head>
");
            else text.Append(@"<!DOCTYPE html>
<html style=""height: 27%"">
<head>
<meta charset=""utf-8"">
</head>
");

            return text;
        }
        
        protected StringBuilder AddHtmlHeaderEnd(StringBuilder text)
        {
            text.Append("</html>\n");
            return text;
        }

        protected StringBuilder AddBodyStart(StringBuilder text, bool global = false, int columns = 0)
        {
            text.Append("<body style=\"height:100%; margin: 0; background-color: #F4F7F9;\">\n");
            return text;
        }

        protected StringBuilder AddBodyEnd(StringBuilder text)
        {
            text.Append("</body>\n");
            return text;
        }

        protected virtual StringBuilder AddUniqueContainerDiv(StringBuilder text, string containerid, int columns = 0)
        {
            text.Append("<div id=\"" + containerid + "\" style=\"height:80%; border-style: solid; border-width: 5px; border-color: #F4F7F9; min-height: 150px; min-width: 400px; background-color: white;\"></div>\n");
            return text;
        }

        protected StringBuilder AddLibraries(StringBuilder text)
        {
            text.Append(@"<script type=""text/javascript"" src=""https://cdn.jsdelivr.net/npm/echarts@5/dist/echarts.min.js""></script>
<script type=""text/javascript"" src=""https://cdn.jsdelivr.net/npm/echarts-gl@1/dist/echarts-gl.min.js""></script>
<script type=""text/javascript"" src=""https://cdn.jsdelivr.net/npm/echarts-stat@1/dist/ecStat.min.js""></script>
<script type=""text/javascript"" src=""https://cdn.jsdelivr.net/npm/echarts@5/dist/extension/dataTool.min.js""></script>
<script type=""text/javascript"" src=""https://cdn.jsdelivr.net/npm/echarts@5/map/js/china.js""></script>
<script type=""text/javascript"" src=""https://cdn.jsdelivr.net/npm/echarts@5/map/js/world.js""></script>
<script type=""text/javascript"" src=""https://cdn.jsdelivr.net/npm/echarts@5/dist/echarts-en.js""></script>
<script type=""text/javascript"" src=""https://cdn.jsdelivr.net/npm/echarts@5/dist/extension/bmap.min.js""></script>
<script type=""text/javascript"" src=""https://ajax.googleapis.com/ajax/libs/jquery/3.5.1/jquery.min.js""></script>
");
            return text;
        }

        public string ShowLoading()
        {
            return $"myChart{num}.showLoading();\n";
        }

        public string HideLoading()
        {
            return $"myChart{num}.hideLoading();\n";
        }

        protected virtual StringBuilder AddToggleDarkMode(StringBuilder javascriptfiletext)
        {
            return javascriptfiletext;
        }

        protected virtual StringBuilder AddToggleDarkModeField(StringBuilder javascriptfiletext)
        {
            javascriptfiletext.Append(@"<script>
var ToggleLightMode = (function ToggleLightMode(isLight = isLightMode) {
    dom1.style.backgroundColor = isLight ? 'white' : '#333';
    dom1.style.borderColor = isLight ? '#F4F7F9' : '#666';
    dom2.style.backgroundColor = isLight ? 'white' : '#333';
    dom2.style.borderColor = isLight ? '#F4F7F9' : '#666';
    option.backgroundColor = isLight ? '#fff' : '#333';
    option.title.textStyle.color = isLight ? '#505671' : '#ccc';
    if (option.legend?.textStyle) {
         option.legend.textStyle = option.legend.textStyle || {};
         option.legend.textStyle.color = isLight ? '#000' : '#fff';
    }
    option.xAxis.axisLabel.color = isLight ? '#000' : '#ccc';
    option.yAxis.axisLabel.color = isLight ? '#000' : '#ccc';
    option.series[0].color = isLight ? '#3895D3' : '#33aaff';
    myChart1.setOption(option, true);
    option2.backgroundColor = isLight ? '#fff' : '#333';
    option2.title.textStyle.color = isLight ? '#505671' : '#ccc';
    option2.legend.textStyle = option2.legend.textStyle || {};
    option2.legend.textStyle.color = isLight ? '#000' : '#fff';
    option2.series[0].itemStyle = {
         color: isLight ? '#91cc75' : '#91ff75',
    };
    myChart2.setOption(option2, true);
    var tableContainer = document.querySelector("".fieldTable"");
    tableContainer.style.backgroundColor = isLight ? 'white' : '#333';
    tableContainer.style.borderColor = isLight ? '#F4F7F9' : '#666';
    tableContainer.querySelector('h1').style.color = isLight ? '#505671' : '#ccc';
    var tableCells = document.querySelectorAll(""#t01 td"");
    tableCells.forEach(cell => {
         cell.style.color = isLight ? '#000' : '#ddd';
    });
    var evenRows = document.querySelectorAll(""#t01 tr:nth-child(even)"");
    evenRows.forEach(row => {
         row.style.backgroundColor = isLight ? '#ecf1f4' : '#555';
    });
    var oddRows = document.querySelectorAll(""#t01 tr:nth-child(odd)"");
    oddRows.forEach(row => {
         row.style.backgroundColor = isLight ? '#f3f7f8' : '#444';
    });
    isLightMode = isLight;
    return function (newMode) {
         if (typeof(newMode) === ""boolean""){
             ToggleLightMode(newMode);
         } else {
             console.error(""Please provide a valid boolean value to toggle the mode."");
         }
    };
})();
</script>
");
            return javascriptfiletext;
        } 
        #endregion

        #region EChart Toolbox method functions
        protected virtual StringBuilder AddRefreshChart(StringBuilder text)
        {
            text.Append($"function Refresh{num}()" +
                        "{\n}\n");
            return text;
        }
        
        protected virtual StringBuilder AddPreserveOptions(StringBuilder text)
        {
            text.Append($"function PreserveOptions(current_options){{}}\n");
            return text;
        }

        protected StringBuilder AddToggleLegends(StringBuilder text)
        {
            text.Append("function ToggleLegends(){\n" +
                        "   let current_options = myChart"+ num + ".getOption();\n" +
                        "   option.legend.show = !option.legend.show;\n" +
                        "   myChart"+ num + ".setOption({\n" +
                        "       legend:{\n" +
                        "           show: option.legend.show\n" +
                        "       },\n" +
                        "   });\n" +
                        "   PreserveOptions(current_options);\n" +
                        "}\n");
            return text;
        }

        protected virtual StringBuilder AddScaleAxes(StringBuilder text)
        {
            return text;
        }

        protected StringBuilder AddToggleZoomOptions(StringBuilder text)
        {
            text.Append("function ToggleZoom(){\n");
            text.Append("  var enabled = myChart"+ num + ".getOption().dataZoom[0].show;\n");
            text.Append("  myChart"+ num + ".setOption({\n" +
                        "      dataZoom:[{\n" +
                        "          show: !enabled\n" +
                        "      },{\n" +
                        "          disabled: enabled\n" +
                        "      }]\n" +
                        "  });\n" +
                        "}\n");
            return text;
        }

        protected StringBuilder AddSelectUnselectLegends(StringBuilder text)
        {
            text.Append("function SelectUnselectLegends(){\n" +
                        "    var selected = myChart"+ num + "._api.getModel().option.legend[0].selected;\n" +
                        "    let allSelected = !(Object.values(selected).indexOf(false) > -1);" +
                        "    myChart"+ num + ".dispatchAction({\n" +
                        "        type: 'legendAllSelect'\n" +
                        "    });\n" +
                        "    if (allSelected) {\n" +
                        "      myChart"+ num + ".dispatchAction({\n" +
                        "          type: 'legendInverseSelect'\n" +
                        "      });\n" +
                        "    }\n" +
                        "}\n");
            return text;
        }

        protected StringBuilder AddSelectAllLegends(StringBuilder text)
        {
            text.Append("function SelectAllLegends(){\n" +
                        "    myChart"+ num + ".dispatchAction({\n" +
                        "        type: 'legendAllSelect'\n" +
                        "    });\n" +
                        "}\n");
            return text;
        }

        protected StringBuilder AddUnselectAllLegends(StringBuilder text)
        {
            text.Append("function UnselectAllLegends(){\n" +
                        "    myChart"+ num + ".dispatchAction({\n" +
                        "        type: 'legendAllSelect'\n" +
                        "    });\n" +
                        "    myChart"+ num + ".dispatchAction({\n" +
                        "        type: 'legendInverseSelect'\n" +
                        "    });\n" +
                        "}\n");
            return text;
        }

        protected virtual StringBuilder AddToggleAxisLabels(StringBuilder text)
        {
            text.Append(@"function ToggleAxisLabels(){
  ToggleXAxisLabels();
  ToggleYAxisLabels();
}
");
            return text;
        }

        protected virtual StringBuilder AddBarLineToggleFunctions(StringBuilder text)
        {
            text.Append("function ToggleBarLine(){\n" +
                        "  var type1 = option.series[0].type;\n" +
                        "  if (type1 == 'bar'){\n" +
                        "      type1 = 'line';\n" +
                        "  }\n" +
                        "  else {\n" +
                        "      type1 = 'bar';\n" +
                        "  }\n" +
                        "  option.series[0].type = type1;\n" +
                        $"  myChart{num}.setOption(option);\n" +
                        "}\n");
            return text;
        }

        protected virtual StringBuilder AddTileStackToggleFunctions(StringBuilder text)
        {
            text.Append("function ToggleStackTile(){\n" +
                        "  if (option.series.length == 1)\n" +
                        "  {\n" +
                        "      return;\n" +
                        "  }\n" +
                        "  else if (option.series.length == 2){\n" +
                        "      var type1 = option.series[0].stack;\n" +
                        "      var type2 = option.series[1].stack;\n" +
                        "      if (type1 == type2){\n" +
                        "          option.series[1].stack = 'total2';\n" +
                        "      }\n" +
                        "      else {\n" +
                        "          option.series[0].stack = option.series[1].stack = 'total';\n" +
                        "      }\n" +
                        "  }\n" +
                        "  else {\n" +
                        "      var type1 = option.series[0].stack;\n" +
                        "      var type2 = option.series[1].stack;\n" +
                        "      var type3 = option.series[2].stack;\n" +
                        "      if (type1 == type2 && type2 == type3){\n" +
                        "          option.series[1].stack = 'total2';\n" +
                        "          option.series[2].stack = 'total3';\n" +
                        "      }\n" +
                        "      else {\n" +
                        "          option.series[0].stack = option.series[1].stack = option.series[2].stack = 'total';\n" +
                        "      }\n" +
                        "  }\n" +
                        $"  myChart{num}.setOption(option, true);\n" +
                        "}\n");
            return text;
        }

        protected virtual StringBuilder AddToggleXAxisLabels(StringBuilder text)
        {
            text.Append(@"var lastXLabel = option.xAxis.name;
function ToggleXAxisLabels(){
  lastXLabel = lastXLabel == '' ? option.xAxis.name : '';
  myChart" + num + @".setOption({
      xAxis: {
          name: lastXLabel
      }
  });
}
");
            return text;
        }

        protected virtual StringBuilder AddToggleYAxisLabels(StringBuilder text)
        {
            text.Append(@"var lastYLabel = option.yAxis.name;
function ToggleYAxisLabels(){
  lastYLabel = lastYLabel == '' ? option.yAxis.name : '';
  myChart" + num + @".setOption({
      yAxis: {
          name: lastYLabel
      }
  });
}
");
            return text;
        }

        protected virtual StringBuilder AddTogglePlotLabels(StringBuilder text)
        {
            text.Append(@"function TogglePlotLabelsDP(){
   let show = !option.series[0].label.show;   option.series[0].label.show = show;
   myChart" + num + @".setOption(option, true);
}
");
            return text;
        }

        protected virtual StringBuilder AddZoomOnDrag(StringBuilder text)
        {
            text.Append("function onDragSwitchClick(model, api, type) {\n" +
                        "   _draggable = !_draggable;\n" +
                        "   myChart" + num +".setOption({\n" +
                        "       dataZoom: [{\n" +
                        "           id: 'insideX',\n" +
                        "           disabled: _draggable\n" +
                        "       },\n" +
                        "       {\n" +
                        "           id: 'insideY',\n" +
                        "           disabled: _draggable\n" +
                        "       }]\n" +
                        "   });" +
                        "   this.model.setIconStatus(type, _draggable ? 'emphasis' : 'normal');\n" +
                        "}\n");
            return text;
        }

        protected virtual StringBuilder AddMagicTypeChangeTitle(StringBuilder text)
        {
            text.Append($"myChart{num}.on('magictypechanged', function(e) " +
                        "{\n" +
                        "   if (e.currentType === 'line')\n   {\n" +
                        "       myChart" + num + ".setOption({\n" +
                        "           title: {\n" +
                        "               text: 'Line'\n" +
                        "           }\n" +
                        "       });\n" +
                        "   }\n" +
                        "   else {\n" +
                        "       myChart" + num + ".setOption({\n" +
                        "           title: {\n" +
                        "               text: 'Bar'\n" +
                        "           }\n" +
                        "       });\n" +
                        "   }\n});\n");
            return text;
        }
        #endregion
}
