/*
 * Generates, as text, a complete HTML page that draws an ECharts chart inside an embedded browser.
 * GetInitialRenderCode opens the document, the container div, the library scripts and a script
 * block that creates the chart. Subclasses then append data and the option object through
 * SetRestofOptions and the overridable BuildGraphOptions. SetClosingRenderCode appends helper
 * functions and closes the script, body and html tags. The protected Add* helpers each append one
 * HTML or JavaScript fragment to a shared StringBuilder and return it so calls chain, and the
 * emitted script relies on page globals such as myChart, option, data and LimitNumericValues that
 * other fragments define.
 */
using Selmerel.Visualization.PlotProviders;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Visualization;

/// <summary>
/// Holds the shared fragment builders for ECharts pages; the virtual members are the hooks a
/// concrete plot renderer overrides, and several base versions return null or append nothing until
/// overridden.
/// </summary>
public class EchartsPlotRenderer : PlotRenderer
{
    /// <summary>
    /// Starts the render process by creating the initial render code
    /// </summary>
    /// <param name="plotPropertiesBase"> Instance of PlotPropertiesBase or inherited class which defines dynamic plot attributes</param>
    /// <returns> Returns a string of render code </returns>
    public string GetInitialRenderCode(PlotPropertiesBase plotPropertiesBase = null)
    {
        // The page is assembled in document order: doctype and head, body start, styles, container
        // div, library script tags, then an opening script tag with the chart initialisation,
        // which is left open for data and options to follow.
        var htmltext = new StringBuilder();
        htmltext = AddHtmlHeaderStart(htmltext);
        htmltext = AddBodyStart(htmltext);
        htmltext = AddStyles(htmltext);
        // A fresh GUID gives each generated page's chart container a distinct id; the same string
        // is passed to AddContainerDivs and to AddInitCode, so both must receive this one value or
        // getElementById will find no element.
        var containerId = Guid.NewGuid().ToString();
        htmltext = AddContainerDivs(htmltext, containerId, plotPropertiesBase);
        htmltext = AddLibraries(htmltext);
        htmltext = AddScriptStart(htmltext);
        htmltext = AddInitCode(htmltext, containerId);
        // The returned text ends inside an open script element, so it is only valid HTML once
        // data, options and SetClosingRenderCode output have been appended after it.
        return htmltext.ToString();
    }

    /// <summary>
    /// Escapes a value with HttpUtility.JavaScriptStringEncode, which handles quotes, backslashes
    /// and control characters; every call site places the result between double quotes, so the text
    /// cannot end the surrounding JavaScript string literal early.
    /// </summary>
    private static string EncodeJsString(string value)
    {
        return HttpUtility.JavaScriptStringEncode(value);
    }

    /// <summary>
    /// Emits a category y axis whose labels come from options.Data, which is inserted verbatim and
    /// so must already be a JavaScript array literal or the name of a variable defined earlier in
    /// the script.
    /// </summary>
    protected StringBuilder AddYAxisOptionsWithDataVariable(StringBuilder text, AxisOptions options)
    {
        text.Append(
            $"yAxis: {{\n" +
            $"    type: 'category',\n" +
            $"    data: {options.Data},\n" +
            $"    boundaryGap: true,\n" +
            $"    splitLine: {{\n" +
            $"        lineStyle: {{\n" +
            $"            type: 'dashed'\n" +
            $"        }}\n" +
            $"    }},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: 25\n" +
            $"}}\n");
        return text;
    }

    protected StringBuilder AddYAxisOptionsWithFormat(StringBuilder text, AxisOptions options)
    {
        // bool.ToString gives "True" or "False", and ToLower turns these into the JavaScript
        // literals true and false; the same pattern is used wherever a C# flag becomes an option
        // value.
        var inverse = options.Inverse.ToString();
        var scale = options.Scale.ToString();
        // The inline label formatter scales large values with a suffix, for example 2500000
        // becomes 2.5M, 1500 becomes 1.5K and 999 stays 999; unlike LimitNumericValues it does not
        // round, so 1234 becomes 1.234K.
        text.Append(
            $"yAxis: {{\n" +
            $"    type: 'value',\n" +
            $"    inverse: {inverse.ToLower()},\n" +
            $"    splitLine: {{\n" +
            $"        lineStyle: {{\n" +
            $"            type: 'dashed'\n" +
            $"        }}\n" +
            $"    }},\n" +
            $"    scale: {scale.ToLower()},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: 50,\n" +
            $"    axisLabel: {{\n" +
            $"        formatter: function(value,index){{\n" +
            $"            let val = value;\n" +
            $"            if (Math.abs(value) >= 1000000000) {{\n" +
            $"                val = value/1000000000 + 'B';\n" +
            $"            }}\n" +
            $"            else if (Math.abs(value) >= 1000000) {{\n" +
            $"                val = value/1000000 + 'M';\n" +
            $"            }}\n" +
            $"            else if (Math.abs(value) >= 1000) {{\n" +
            $"                val = value/1000 + 'K';\n" +
            $"            }}\n" +
            $"            else if (Math.abs(value) < 1000) {{\n" +
            $"                val = value;\n" +
            $"            }}\n" +
            $"            return val;\n" +
            $"        }}\n" +
            $"    }}\n" +
            $"}}");
        return text;
    }

    /// <summary>
    /// Mirrors AddYAxisOptionsWithFormat for the x axis: a value axis with dashed split lines,
    /// optional inversion and scale, and the same inline B, M and K suffix formatter.
    /// </summary>
    protected StringBuilder AddXAxisOptionsWithFormat(StringBuilder text, AxisOptions options)
    {
        var inverse = options.Inverse.ToString();
        var scale = options.Scale.ToString();
        text.Append(
            $"xAxis: {{\n" +
            $"    type: 'value',\n" +
            $"    inverse: {inverse.ToLower()},\n" +
            $"    splitLine: {{\n" +
            $"        lineStyle: {{\n" +
            $"            type: 'dashed'\n" +
            $"        }}\n" +
            $"    }},\n" +
            $"    scale: {scale.ToLower()},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: 50,\n" +
            $"    axisLabel: {{\n" +
            $"        formatter: function(value,index){{\n" +
            $"            let val = value;\n" +
            $"            if (Math.abs(value) >= 1000000000) {{\n" +
            $"                val = value/1000000000 + 'B';\n" +
            $"            }}\n" +
            $"            else if (Math.abs(value) >= 1000000) {{\n" +
            $"                val = value/1000000 + 'M';\n" +
            $"            }}\n" +
            $"            else if (Math.abs(value) >= 1000) {{\n" +
            $"                val = value/1000 + 'K';\n" +
            $"            }}\n" +
            $"            else if (Math.abs(value) < 1000) {{\n" +
            $"                val = value;\n" +
            $"            }}\n" +
            $"            return val;\n" +
            $"        }}\n" +
            $"    }}\n" +
            $"}}");
        return text;
    }

    /// <summary>
    /// Emits a two-element dataZoom array: a thin slider on the left bound to yAxisIndex 0 and an
    /// inside zoom with the same start and end, so wheel or drag zoom and the slider begin at the
    /// same window.
    /// </summary>
    protected StringBuilder AddDataZoomOptionsVerticalStackBar(StringBuilder text, ZoomOptions options)
    {
        // A true Filter emits an empty filterMode string, and a false one emits 'none'.
        var filter = options.Filter ? "" : "none";
        var show = options.Enable;
        var showdetails = options.ShowDetails;
        text.Append(
            $"dataZoom: [{{\n" +
            $"    start: {options.Start},\n" +
            $"    end: {options.End},\n" +
            $"    show: {show.ToString().ToLower()},\n" +
            $"    type: 'slider',\n" +
            $"    filterMode: '{filter}',\n" +
            $"    showDataShadow: false," +
            $"    showDetail: {showdetails.ToString().ToLower()}," +
            $"    handleIcon: 'M10.7,11.9v-1.3H9.3v1.3c-4.9,0.3-8.8,4.4-8.8,9.4c0,5,3.9,9.1,8.8,9.4v1.3h1.3v-1.3c4.9-0.3,8.8-4.4,8.8-9.4C19.5,16.3,15.6,12.2,10.7,11.9z M13.3,24.4H6.7V23h6.6V24.4z M13.3,19.6H6.7v-1.4h6.6V19.6z',\n" +
            $"    handleSize: '250%',\n" +
            $"    yAxisIndex: 0,\n" +
            $"    width: 5,\n" +
            $"    left: 15,\n" +
            $"    handleStyle: {{\n" +
            $"        color: '#fff',\n" +
            $"        shadowBlur: 3,\n" +
            $"        shadowColor: 'rgba(0, 0, 0, 0.6)',\n" +
            $"        shadowOffsetX: 2,\n" +
            $"        shadowOffsetY: 2\n" +
            $"    }}\n" +
            $"}},{{\n" +
            $"    type: 'inside',\n" +
            $"    start: {options.Start},\n" +
            $"    end: {options.End},\n" +
            $"    disabled: {(!show).ToString().ToLower()}\n" +
            $"}}]");
        return text;
    }


    /// <summary>
    /// Emits a scrolling horizontal legend placed 25 pixels from the top, with tooltips on legend
    /// items so that long names can still be read.
    /// </summary>
    protected StringBuilder AddlegendOptionsBaseWithScroll(StringBuilder text)
    {
        text.Append(
            $"legend: {{" +
            $"\n    top: 25," +
            $"\n    //right: 10," +
            $"\n    type: 'scroll'," +
            $"\n    orient: 'horizontal'," +
            $"\n    show: true," +
            $"\n    tooltip: {{" +
            $"\n      show: true" +
            $"\n    }}" +
            "\n}\n");
        return text;
    }


    /// <summary>
    /// Adds div attributes which acts as container for the chart. They are displayed on the HTML page on which chart is rendered.
    /// </summary>
    /// <param name="text"> Render code</param>
    /// <param name="id"> Id of the container</param>
    /// <returns> Returns render code with added container</returns>
    public virtual StringBuilder AddContainerDivs(StringBuilder text, string id = "", PlotPropertiesBase plotPropertiesBase = null)
    {
        text.Append(
            "<div id=\"" + id + "\" style=\"height:100%;\"></div>\n"
        );
        return text;
    }

    public virtual StringBuilder AddStyles(StringBuilder text)
    {
        // Zero margin, full height and hidden overflow on html and body let the full-height
        // container fill the viewport without scrollbars.
        text.Append(
            $"<style>\n" +
            $"   html, body{{\n" +
            $"       margin: 0;\n" +
            $"       height: 100%;\n" +
            $"       overflow: hidden;\n" +
            $"   }}\n" +
            $"</style>\n"
        );
        return text;
    }

    public virtual StringBuilder AddTitle(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        // The title is HTML-encoded, so characters such as < and & in plot titles show as text
        // rather than markup.
        text.Append("<h1 style=\"text-align: center; font-family: sans-serif; font-size: 18px; font-weight: bold; color: #505671\">" + WebUtility.HtmlEncode(plotPropertiesBase.Title) + "</h1>\n");
        return text;
    }

    /// <summary>
    /// Starts the data embedding process by this definition
    /// </summary>
    public virtual string StartEmbedData()
    {
        return $"data =[";
    }

    /// <summary>
    /// Stops the data embedding process by this definition
    /// </summary>
    public virtual string StopEmbedData()
    {
        return $"];\n";
    }

    /// <summary>
    ///  Sets values for X axis using an array of strings. This function also starts the process of embedding data for the x axis.
    /// </summary>
    /// <param name="arr"> Array of strings, which defines a list of data for the X axis of the plot</param>
    /// <returns> Returns a string of render code</returns>
    public virtual string SetXValues(string[] arr)
    {
        return $"data =[";
    }

    /// <summary>
    /// Sets values for Y axis using an array of strings. This function also starts the process of embedding data for the y axis.
    /// </summary>
    /// <param name="arr"> Array of strings, which defines a list of data for the Y axis of the plot</param>
    /// <returns> Returns a string of render code</returns>
    public virtual string SetYValues(string[] arr)
    {
        return $"data =[";
    }

    /// <summary>
    /// Adds initial behavioural code which becomes a basis for the render process. For example: Assigning options.
    /// </summary>
    /// <returns> Returns a string of render code</returns>
    public virtual string SetRestofOptions(PlotPropertiesBase plotProperties)
    {
        var htmltext = new StringBuilder();
        htmltext = BuildGraphOptions(htmltext, plotProperties);
        htmltext = AssignOptions(htmltext);
        return htmltext.ToString();
    }

    /// <summary>
    /// Sets closing render code such as closing of tags
    /// </summary>
    /// <returns> Returns render code as a string</returns>
    public virtual string SetClosingRenderCode(PlotPropertiesBase plotProperties)
    {
        var htmltext = new StringBuilder();
        htmltext = AddChartResize(htmltext);
        htmltext = AddToolboxCommandMethods(htmltext, plotProperties);
        htmltext = AddLimitNumericValues(htmltext);
        htmltext = AddFormatYAxisValues(htmltext);
        htmltext = AddScriptEnd(htmltext);
        htmltext = AddBodyEnd(htmltext);
        htmltext = AddHtmlHeaderEnd(htmltext);
        return htmltext.ToString();
    }

    /// <summary>
    /// Reads and encodes png image and appends the encoded image file to render code
    /// </summary>
    /// <param name="javascriptfiletext"> Render code without png image</param>
    /// <param name="plotProperties"> Dynamic properties of the plot</param>
    /// <returns> Returns render code with encoded png image. Returns null exception was encountered.</returns>
    public StringBuilder AddImageFile(StringBuilder javascriptfiletext, PlotPropertiesBase plotProperties)
    {
        javascriptfiletext = AddPng(javascriptfiletext, plotProperties);
        return javascriptfiletext;
    }

    /// <summary>
    /// Embeds the image file as a base64 data URI inside an img element, so the page needs no file
    /// access at load time. Only IOException is caught; other failures, such as a null path or
    /// denied access, still propagate.
    /// </summary>
    private StringBuilder AddPng(StringBuilder javascriptfiletext, PlotPropertiesBase plotProperties)
    {
        try
        {
            var data = Convert.ToBase64String(File.ReadAllBytes(plotProperties.PngPath));
            javascriptfiletext.Append(
                "<div class = \"main dragscroll\">\n " +
                "<img id=\"map\" src='data:image/png;base64," + data + "' alt=\"\" style=\"height: 100%;\">\n" +
                "</div>\n"
            );
            return javascriptfiletext;
        }
        catch (IOException)
        {
        }

        return null;
    }

    /// <summary>
    /// Adds all methods which are manipulating the state of plot after it's been rendered.
    /// </summary>
    /// <param name="javascriptfiletext"> Render code </param>
    /// <param name="plotProperties"> Dynamic Plot Properties</param>
    /// <returns> Returns render code as string</returns>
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
        // Type checks against marker interfaces, not boolean flags, decide whether the
        // toolbox-hiding, plot-label and regression helpers are added.
        if (plotProperties is ISupportsTreeDataset)
        {
            javascriptfiletext = AddHideToolbox(javascriptfiletext);
        }
        if (plotProperties is ISupportsPlotLabels || plotProperties is ISupportsDataLabels)
        {
            javascriptfiletext = AddTogglePlotLabels(javascriptfiletext);
        }
        if (plotProperties is ISupportsTrendLine)
        {
            javascriptfiletext = AddSetRegressionType(javascriptfiletext);
        }
        return javascriptfiletext;
    }

    /// <summary>
    /// ToggleAxisLabels calls ToggleXAxisLabels and ToggleYAxisLabels, so all three are emitted
    /// together.
    /// </summary>
    private StringBuilder AddAxisLabels(StringBuilder javascriptfiletext)
    {
        javascriptfiletext = AddToggleAxisLabels(javascriptfiletext);
        javascriptfiletext = AddToggleXAxisLabels(javascriptfiletext);
        javascriptfiletext = AddToggleYAxisLabels(javascriptfiletext);
        return javascriptfiletext;
    }

    /// <summary>
    /// Gets single data record in a specific format
    /// </summary>
    /// <param name="obj"> Data entry</param>
    /// <returns> Returns single data entry as a string</returns>
    public virtual string GetSingleDataRecord(object[] obj, PlotPropertiesBase plotProperties)
    {

        var htmltext = new StringBuilder();
        if (obj.Length > 1)
        {
            htmltext.Append("[");
        }
        for (var i = 0; i < obj.Length; i++)
        {
            if (obj[i] != null)
            {
                if (i == 0)
                {
                    // Values are appended through their ToString output, so each value must
                    // already print as a valid JavaScript literal; strings, for example, must
                    // carry their own quotes.
                    htmltext.Append(obj[i]);
                }
                else
                {
                    htmltext.Append("," + obj[i]?.ToString() ?? "");
                }

            }
        }
        if (obj.Length > 1)
        {
            htmltext.Append("]");
        }
        htmltext.Append(",");
        return htmltext.ToString();
    }

    /// <summary>
    /// Creates a custom render item which is rendered on plot according to values of plot properties
    /// </summary>
    /// <param name="text"> Render code</param>
    /// <param name="plotPropertiesBase">Plot properties</param>
    /// <returns>Render code as string</returns>
    public virtual StringBuilder CreateCustomRenderItem(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        return null;
    }

    /// <summary>
    /// Adds logic for rendering of the plot itself, such as rendering point or specific lines.
    /// </summary>
    /// <param name="text"> Render code </param>
    /// <param name="plotPropertiesBase"> Plot Properties</param>
    /// <returns> Returns Render code as string</returns>
    public virtual StringBuilder BuildGraphOptions(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        return null;
    }

    /// <summary>
    /// Adds zoom buttons to plot, so that user will be able to zoom in and zoom out of plot.
    /// </summary>
    /// <returns> Returns render code added with zoom buttons as string</returns>
    public virtual string AddZoomButtons()
    {
        return null;
    }

    public virtual string AddImage(string ImageFilePath)
    {
        return null;
    }

    /// <summary>
    /// Add Render code which represents difference in behaviour if plot was up-scaled or down-scaled
    /// </summary>
    /// <returns> Returns render code as string</returns>
    public virtual string AddFunctions()
    {
        return null;
    }


    /// <summary>
    /// Emits HideToolbox, which updates both the stored option and the live chart, so a later
    /// Refresh or ResetZoom that reapplies option keeps the toolbox hidden; the stored option must
    /// already have a toolbox object.
    /// </summary>
    public StringBuilder AddHideToolbox(StringBuilder text)
    {
        text.Append("function HideToolbox(){" +
                    "\n  option.toolbox.show = false;" +
                    "\n  myChart.setOption({" +
                    "\n      toolbox: {" +
                    "\n          show: false" +
                    "\n      }" +
                    "\n  });" +
                    "\n}\n");
        return text;
    }

    /// <summary>
    /// The data string is inserted verbatim as the initial value of a JavaScript variable named by
    /// varname, which defaults to data.
    /// </summary>
    protected StringBuilder AddData(StringBuilder javascriptfiletext, string data, string varname = "data")
    {
        return javascriptfiletext.Append($"var {varname} = {data};\n");
    }

    protected virtual StringBuilder AddScriptStart(StringBuilder text)
    {
        text.Append(
            "<script type=\"text/javascript\">\n"
        );
        return text;
    }

    protected StringBuilder AddScriptEnd(StringBuilder text)
    {
        text.Append(
            "</script>\n"
        );
        return text;
    }

    /// <summary>
    /// Applies option with notMerge set to true, which replaces any previous chart state. After the
    /// first 'finished' event only, SendImage posts the chart as img markup through
    /// CefSharp.PostMessage, so the host receives one snapshot per render.
    /// </summary>
    protected StringBuilder AssignOptions(StringBuilder text)
    {
        text.Append(
            "if (option && typeof option === \"object\") {" +
            "\n    myChart.setOption(option, true);"+
            "\n    myChart.one('finished', () => SendImage())"+
            "}"+
            "\nfunction SendImage(){"+
            "\n   CefSharp.PostMessage(GetImage());"+
            "\n}"+
            "\nfunction GetImage(){"+
            "\n   var img = new Image();"+
            "\n   img.src = myChart.getDataURL({"+
            "\n       pixelRatio: 2,"+
            "\n       backgroundColor: '#fff'"+
            "\n   });"+
            "\n   return img.outerHTML;"+
            "\n}\n"
        );
        return text;
    }

    /// <summary>
    /// Uses the jQuery $ function, which AddLibraries loads, to resize the chart whenever the
    /// window resizes; the guard skips the call when myChart has not been created.
    /// </summary>
    protected virtual StringBuilder AddChartResize(StringBuilder text)
    {
        text.Append("$(window).resize(function() {\n" +
                    "    if(myChart != null && myChart != undefined) {\n" +
                    "        myChart.resize();\n" +
                    "    }\n" +
                    "});"
        );
        return text;
    }

    /// <summary>
    /// Emits a custom toolbox button, hidden by default, whose click calls a MoveBack function that
    /// the page must define elsewhere; this fragment has no surrounding braces, so it must be
    /// placed inside a toolbox feature object.
    /// </summary>
    protected StringBuilder AddBackToolbox(StringBuilder text)
    {
        text.Append(
        "        myTool1: {\n" +
        "            show: false,\n" +
        "            title: 'Back',\n" +
        "            icon: 'path://M11.739,13.962c-0.087,0.086-0.199,0.131-0.312,0.131c-0.112,0-0.226-0.045-0.312-0.131l-3.738-3.736c-0.173-0.173-0.173-0.454,0-0.626l3.559-3.562c0.173-0.175,0.454-0.173,0.626,0c0.173,0.172,0.173,0.451,0,0.624l-3.248,3.25l3.425,3.426C11.911,13.511,11.911,13.789,11.739,13.962 M18.406,10c0,4.644-3.763,8.406-8.406,8.406S1.594,14.644,1.594,10S5.356,1.594,10,1.594S18.406,5.356,18.406,10 M17.521,10c0-4.148-3.373-7.521-7.521-7.521c-4.148,0-7.521,3.374-7.521,7.521c0,4.148,3.374,7.521,7.521,7.521C14.147,17.521,17.521,14.148,17.521,10',\n" +
        "            onclick: function (){\n" +
        "                MoveBack();\n" +
        "            }\n" +
        "        }"
        );
        return text;
    }

    /// <summary>
    /// Emits a visible Reset toolbox button that passes the click parameters to ResetZoom, which
    /// AssignResetZoomEvent defines.
    /// </summary>
    protected StringBuilder AddResetZoomToolbox(StringBuilder text)
    {
        text.Append(
            "        myTool2: {\n" +
            "            show: true,\n" +
            "            title: 'Reset',\n" +
            "            icon: 'path://M12.319,5.792L8.836,2.328C8.589,2.08,8.269,2.295,8.269,2.573v1.534C8.115,4.091,7.937,4.084,7.783,4.084c-2.592,0-4.7,2.097-4.7,4.676c0,1.749,0.968,3.337,2.528,4.146c0.352,0.194,0.651-0.257,0.424-0.529c-0.415-0.492-0.643-1.118-0.643-1.762c0-1.514,1.261-2.747,2.787-2.747c0.029,0,0.06,0,0.09,0.002v1.632c0,0.335,0.378,0.435,0.568,0.245l3.483-3.464C12.455,6.147,12.455,5.928,12.319,5.792 M8.938,8.67V7.554c0-0.411-0.528-0.377-0.781-0.377c-1.906,0-3.457,1.542-3.457,3.438c0,0.271,0.033,0.542,0.097,0.805C4.149,10.7,3.775,9.762,3.775,8.76c0-2.197,1.798-3.985,4.008-3.985c0.251,0,0.501,0.023,0.744,0.069c0.212,0.039,0.412-0.124,0.412-0.34v-1.1l2.646,2.633L8.938,8.67z M14.389,7.107c-0.34-0.18-0.662,0.244-0.424,0.529c0.416,0.493,0.644,1.118,0.644,1.762c0,1.515-1.272,2.747-2.798,2.747c-0.029,0-0.061,0-0.089-0.002v-1.631c0-0.354-0.382-0.419-0.558-0.246l-3.482,3.465c-0.136,0.136-0.136,0.355,0,0.49l3.482,3.465c0.189,0.186,0.568,0.096,0.568-0.245v-1.533c0.153,0.016,0.331,0.022,0.484,0.022c2.592,0,4.7-2.098,4.7-4.677C16.917,9.506,15.948,7.917,14.389,7.107 M12.217,15.238c-0.251,0-0.501-0.022-0.743-0.069c-0.212-0.039-0.411,0.125-0.411,0.341v1.101l-2.646-2.634l2.646-2.633v1.116c0,0.174,0.126,0.318,0.295,0.343c0.158,0.024,0.318,0.034,0.486,0.034c1.905,0,3.456-1.542,3.456-3.438c0-0.271-0.032-0.541-0.097-0.804c0.648,0.719,1.022,1.659,1.022,2.66C16.226,13.451,14.428,15.238,12.217,15.238',\n" +
            "            onclick: function (params){\n" +
            "                ResetZoom(params);\n" +
            "            }\n" +
            "        }"
        );
        return text;
    }

    /// <summary>
    /// The note is HTML-encoded and then JavaScript-encoded, because AddToolboxTooltip's formatter
    /// places the title inside a div as markup; the first encoding keeps the note's text from being
    /// read as HTML, the second keeps it inside the string literal.
    /// </summary>
    protected StringBuilder AddNoteToolbox(StringBuilder text, string note)
    {
        text.Append(
            $"        myTool3: {{\n" +
            $"            show: true,\n" +
            $"            title: \"Note: {EncodeJsString(WebUtility.HtmlEncode(note))}\",\n" +
            $"            icon: 'path://M17.211,3.39H2.788c-0.22,0-0.4,0.18-0.4,0.4v9.614c0,0.221,0.181,0.402,0.4,0.402h3.206v2.402c0,0.363,0.429,0.533,0.683,0.285l2.72-2.688h7.814c0.221,0,0.401-0.182,0.401-0.402V3.79C17.612,3.569,17.432,3.39,17.211,3.39M16.811,13.004H9.232c-0.106,0-0.206,0.043-0.282,0.117L6.795,15.25v-1.846c0-0.219-0.18-0.4-0.401-0.4H3.189V4.19h13.622V13.004z',\n" +
            $"        }}"
            );
        return text;
    }

    /// <summary>
    /// Turns off built-in toolbox titles and shows each button's title in a confined HTML tooltip,
    /// which is how the Note button's text is displayed.
    /// </summary>
    protected StringBuilder AddToolboxTooltip(StringBuilder text)
    {
        text.Append(
            $"    showTitle: false,\n" +
            $"    tooltip: {{\n" +
            $"        confine: 'true',\n" +
            $"        show: true,\n" +
            $"        formatter: function(param) {{\n" +
            $"             return '<div>' + param.title + '</div>';\n" +
            $"         }},\n" +
            $"         backgroundColor: '#222',\n" +
            $"        textStyle: {{\n" +
            $"            fontSize: 12,\n" +
            $"        }},\n" +
            $"        extraCssText: 'box-shadow: 0 0 3px rgba(0, 0, 0, 0.3); padding-left: 100px;'\n" +
            $"    }}");
        return text;
    }

    /// <summary>
    /// Emits an invisible text graphic centred at the top whose tooltip shows the note, so hovering
    /// over the title area shows it.
    /// </summary>
    protected StringBuilder AddNoteGraphic(StringBuilder text, string note, string title)
    {
        // Notes longer than 85 characters are split at 75 with a line break; a 100-character note
        // becomes its first 75 characters, <br>, then the last 25. Each part is encoded
        // separately, so the inserted <br> stays markup while the note text itself is escaped.
        if (note.Length > 85)
        {
            note = WebUtility.HtmlEncode(note.Substring(0, 75)) + "<br>" + WebUtility.HtmlEncode(note.Substring(75, note.Length - 75));
        }
        else
        {
            note = WebUtility.HtmlEncode(note);
        }
        text.Append(
        $"graphic: {{\n" +
            $"    type: 'text',\n" +
            $"    left: 'center',\n" +
            $"    top: 5,\n" +
            $"    style: {{\n" +
            $"        text: \"{EncodeJsString(title)}\"\n" +
            $"    }},\n" +
            $"    scaleX: 1.5,\n" +
            $"    scaleY: 1.5,\n" +
            $"    invisible: true,\n" +
            $"    tooltip: {{\n" +
            $"        confine: 'true',\n" +
            $"        show: true,\n" +
            $"        position: 'bottom',\n" +
            $"        formatter: function(param) {{\n" +
            $"            return \"Note: {EncodeJsString(note)}\";\n" +
            $"        }}\n" +
            $"    }}\n" +
            $"}}");
        return text;
    }



    /// <summary>
    /// Emits a series array with one line series per value string, taking names[i] for values[i],
    /// so names must have at least as many entries as values. The trailing comma after the last
    /// series is allowed in JavaScript array literals.
    /// </summary>
    protected StringBuilder AddMultipleLineSeries(StringBuilder text, string[] values, string[] names)
    {
        text.Append("series:[\n");
        for (int i = 0; i < values.Length; i++)
        {
            text = AddLineSeries(text, names[i], values[i]).Append(",\n");
        }
        text.Append("]\n");
        return text;
    }

    /// <summary>
    /// Both name and values are inserted raw, so name must already be a quoted JavaScript string
    /// and values a comma-separated list of numbers or points.
    /// </summary>
    protected StringBuilder AddLineSeries(StringBuilder text, string name, string values)
    {
        text.Append("{" +
                    "\n    name: " + name + "," +
                    "\n    type: 'line'," +
                    "\n    data: [" + values + "]" +
                    "\n}\n");
        return text;
    }

    /// <summary>
    /// Unlike AddLineSeries, the name is encoded and quoted here, and data is inserted verbatim as
    /// an expression, such as a variable name or an array literal.
    /// </summary>
    protected StringBuilder AddLineSeriesBase(StringBuilder text, string name, string data)
    {
        text.Append(
        "{\n" +
        $"    name: \"{EncodeJsString(name)}\",\n" +
        $"    type: 'line',\n" +
        $"    data: {data}\n" +
        "}\n"
        );
        return text;
    }

    protected StringBuilder AddScatterSeriesBase(StringBuilder text, string name, string data)
    {
        text.Append(
            "{\n" +
            $"    name: \"{EncodeJsString(name)}\",\n" +
            $"    type: 'scatter',\n" +
            $"    data: {data}\n" +
            "}\n"
                );
        return text;
    }

    /// <summary>
    /// The series is named 'line' because AddtooltipOptions finds the regression series by that
    /// name. Its data and markPoint coordinate read the global myRegression, so
    /// InitializeRegressionOptions must run before this option is built. The hidden markPoint sits
    /// at the last point, which is the largest x once the points are sorted.
    /// </summary>
    protected StringBuilder AddRegressionLineSeries(StringBuilder text)
    {
        text.Append(
            "{\nname: 'line'," +
            "\ntype: 'line'," +
            "\nshowSymbol: false," +
            "\ndata: myRegression.points," +
            "\nmarkPoint: {\n" +
            "itemStyle: {\n" +
            "color: 'transparent'\n" +
            "},\n" +
            "label: {\n" +
            "show: false,\n" +
            "position: 'left',\n" +
            "formatter: myRegression.expression,\n" +
            "color: '#333',\n" +
            "fontSize: 14\n" +
            "},\n" +
            "data: [{\n" +
            "coord: myRegression.points[myRegression.points.length - 1]\n" +
            "}]\n" +
            "}\n" +
            "}\n"
        );
        return text;
    }

    /// <summary>
    /// Emits a value x axis whose labels are shortened by the page's LimitNumericValues function,
    /// which AddLimitNumericValues appends in the closing code.
    /// </summary>
    protected StringBuilder AddXAxisOptions(StringBuilder text, AxisOptions options)
    {
        text.Append(
            $"xAxis: {{\n" +
            $"    type: 'value',\n" +
            $"    splitLine: {{\n" +
            $"            lineStyle: {{\n" +
            $"            type: 'dashed'\n" +
            $"        }}\n" +
            $"    }},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: 25,\n" +
            $"    axisLabel: {{\n" +
            $"        formatter: function(value,index){{\n" +
            $"            return LimitNumericValues(value);\n" +
            $"        }}\n" +
            $"    }}\n" +
            $"}}");
        return text;
    }

    /// <summary>
    /// A scatter x axis sets no type, and hideOverlap drops labels that would collide when many
    /// ticks are shown.
    /// </summary>
    protected StringBuilder AddXAxisOptionsScatter(StringBuilder text, AxisOptions options)
    {
        var scale = options.Scale.ToString();
        text.Append(
            $"xAxis: {{\n" +
            $"    splitLine: {{\n" +
            $"            lineStyle: {{\n" +
            $"            type: 'dashed'\n" +
            $"        }}\n" +
            $"    }},\n" +
            $"    scale: {scale.ToLower()},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: 25,\n" +
            $"    axisLabel: {{\n" +
            $"        hideOverlap: true,\n" +
            $"        formatter: function(value,index){{\n" +
            $"            return LimitNumericValues(value);\n" +
            $"        }}\n" +
            $"    }},\n" +
            $"    axisTick: {{\n" +
            $"        alignWithLabel: true\n" +
            $"    }},\n" +
            $"}}\n");
        return text;
    }

    /// <summary>
    /// The axis reads the page globals min, max, interval and padding, which must be defined before
    /// the option object is evaluated.
    /// </summary>
    protected virtual StringBuilder AddXAxisOptionsWithInterval(StringBuilder text, AxisOptions options, string showSplit = "true")
    {
        text.Append(
            $"xAxis: {{\n" +
            $"    type: 'value',\n" +
            $"    min: min,\n" +
            $"    max: max,\n" +
            $"    interval: interval,\n" +
            $"    splitLine:{{\n" +
            $"        show: {showSplit}\n" +
            $"    }},\n" +
            $"    axisLabel: {{\n" +
            $"        hideOverlap: true,\n" +
            $"        formatter: function(value,index){{\n" +
            $"          if(Math.abs(max-value) < interval)\n" +
            $"              value = max;\n" +
            $"          let val = LimitNumericValues(value);\n" +
            $"          val = ' '.repeat((padding - val.length)) + val + ' '.repeat((padding - val.length));\n" +
            $"           return val;\n" +
            $"        }}\n" +
            $"    }},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: 25,\n" +
            $"    axisTick: {{\n" +
            $"        alignWithLabel: true\n" +
            $"    }},\n" +
            $"}}");
        return text;
    }

    /// <summary>
    /// options.Data is inserted verbatim as the category list, so it must be a JavaScript array
    /// literal or a variable that holds one.
    /// </summary>
    protected StringBuilder AddXAxisOptionsWithDataVariable(StringBuilder text, AxisOptions options)
    {
        text.Append(
            $"xAxis: {{\n" +
            $"    type: 'category',\n" +
            $"    data: {options.Data},\n" +
            $"    boundaryGap: true,\n" +
            $"    splitLine: {{\n" +
            $"        lineStyle: {{\n" +
            $"            type: 'dashed'\n" +
            $"        }}\n" +
            $"    }},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    axisLabel: {{\n" +
            $"        hideOverlap: true\n" +
            $"    }},\n" +
            $"    nameGap: 25,\n" +
            $"    axisTick: {{\n" +
            $"        alignWithLabel: true\n" +
            $"    }},\n" +
            $"}}\n");
        return text;
    }

    /// <summary>
    /// Here options.Data is wrapped in brackets, so it must be a comma-separated list rather than a
    /// full array literal.
    /// </summary>
    protected StringBuilder AddXAxisOptionsWithDataV(StringBuilder text, AxisOptions options)
    {
        text.Append(
            $"xAxis: {{\n" +
            $"    type: 'value',\n" +
            $"    data: [{options.Data}],\n" +
            $"    boundaryGap: false,\n" +
            $"    splitLine: {{\n" +
            $"        lineStyle: {{\n" +
            $"            type: 'dashed'\n" +
            $"        }}\n" +
            $"    }},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: 25,\n" +
            $"    axisLabel: {{\n" +
            $"        formatter: function(value,index){{\n" +
            $"            return LimitNumericValues(value);\n" +
            $"        }}\n" +
            $"    }}\n" +
            $"}}\n");
        return text;
    }

    /// <summary>
    /// Category labels that look numeric are parsed and shortened, for example '2500' becomes 2.5K,
    /// while non-numeric labels pass through unchanged.
    /// </summary>
    protected StringBuilder AddXAxisOptionsWithDataBase(StringBuilder text, string data, string xaxis)
    {
        text.Append(
            $"xAxis: {{\n" +
            $"    type: 'category',\n" +
            $"    data: {data},\n" +
            $"    name: \"{EncodeJsString(xaxis)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: 25,\n" +
            $"    axisLabel: {{\n" +
            $"        formatter: function(value,index){{\n" +
            $"            if(!isNaN(value)){{\n" +
            $"               value = parseFloat(value);\n" +
            $"               value = LimitNumericValues(value);\n" +
            $"            }}\n" +
            $"            return value;\n" +
            $"        }}\n" +
            $"    }}\n" +
            $"}}\n");
        return text;
    }

    protected StringBuilder AddXAxisOptionsWithNoBoundary(StringBuilder text, AxisOptions options)
    {
        text.Append(
            $"xAxis: {{\n" +
            $"    type: 'value',\n" +
            $"    data: [{options.Data}],\n" +
            $"    splitLine: {{\n" +
            $"        lineStyle: {{\n" +
            $"            type: 'dashed'\n" +
            $"        }}\n" +
            $"    }},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: 25,\n" +
            $"    axisLabel: {{\n" +
            $"        formatter: function(value,index){{\n" +
            $"            return LimitNumericValues(value);\n" +
            $"        }}\n" +
            $"    }}\n" +
            $"}}\n");
        return text;
    }

    /// <summary>
    /// Same numeric-label handling as AddXAxisOptionsWithDataBase, but without a data list, so the
    /// categories come from the series data.
    /// </summary>
    protected StringBuilder AddXAxisOptionsBaseCategory(StringBuilder text, AxisOptions options)
    {
        text.Append(
            "xAxis: {\n" +
            "    type: 'category',\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            "    nameLocation: 'middle',\n" +
            "    nameGap: 25,\n" +
            "    axisLabel: {\n" +
            "        formatter: function(value,index){\n" +
            "            if(!isNaN(value)){\n" +
            "               value = parseFloat(value);\n" +
            "               value = LimitNumericValues(value);\n" +
            "            }\n" +
            "            return value;\n" +
            "        }\n" +
            "    }\n" +
            "}");
        return text;
    }

    protected StringBuilder AddXAxisOptionsBaseValue(StringBuilder text, AxisOptions options)
    {
        var inverse = options.Inverse.ToString();
        text.Append(
            $"xAxis: {{\n" +
            $"    type: 'value',\n" +
            $"    inverse: {inverse.ToLower()},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: 25,\n" +
            $"    axisLabel: {{\n" +
            $"        formatter: function(value,index){{\n" +
            $"            return LimitNumericValues(value);\n" +
            $"        }}\n" +
            $"    }}\n" +
            $"}}");
        return text;
    }

    protected StringBuilder AddXAxisOptionsBaseWithFormat(StringBuilder text, AxisOptions options)
    {
        var inverse = options.Inverse.ToString();
        text.Append(
            $"xAxis: {{\n" +
            $"    type: 'value',\n" +
            $"    inverse: {inverse.ToLower()},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: 25,\n" +
            $"    axisTick: {{\n" +
            $"        alignWithLabel: true\n" +
            $"    }},\n" +
            $"    axisLabel: {{\n" +
            $"        hideOverlap: true,\n" +
            $"        formatter: function(value,index){{\n" +
            $"            return LimitNumericValues(value);\n" +
            $"        }}\n" +
            $"    }}\n" +
            $"}}");
        return text;
    }

    /// <summary>
    /// Emits one category x axis per grid, with gridIndex running from 0 to index minus 1, so index
    /// must not exceed the number of grids the option defines, such as the two from AddGrid.
    /// </summary>
    protected StringBuilder AddXAxisOptionsBaseWithGridIndex(StringBuilder text, int index, string xaxis, int visibleIndex = -1, string data = "null")
    {
        text.Append("xAxis: [\n");
        for (var i = 0; i < index; i++)
        {
            var visible = visibleIndex == i ? "true" : "false";
            text.Append(
                $"{{\n" +
                $"    type: 'category',\n" +
                $"    gridIndex: {i},\n" +
                $"    data: {data},\n" +
                $"    axisLabel: {{\n" +
                $"        show: {visible}\n" +
                $"    }},\n" +
                $"    name: \"{EncodeJsString(xaxis)}\",\n" +
                $"    nameLocation: 'middle',\n" +
                $"    nameGap: 25,\n" +
                $"    axisLabel: {{\n" +
                $"        formatter: function(value,index){{\n" +
                $"            if(!isNaN(value)){{\n" +
                $"               value = parseFloat(value);\n" +
                $"               value = LimitNumericValues(value);\n" +
                $"            }}\n" +
                $"            return value;\n" +
                $"        }}\n" +
                $"    }}\n" +
                $"}},\n");
        }
        text.Append("]");
        return text;
    }

    /// <summary>
    /// The y axis nameGap of 40 leaves room for shortened numeric labels between the axis name and
    /// the axis line.
    /// </summary>
    protected StringBuilder AddYAxisOptions(StringBuilder text, AxisOptions options)
    {
        var inverse = options.Inverse.ToString();
        text.Append(
            $"yAxis: {{\n" +
            $"    type: 'value',\n" +
            $"    inverse: {inverse.ToLower()},\n" +
            $"    splitLine: {{\n" +
            $"        lineStyle: {{\n" +
            $"            type: 'dashed'\n" +
            $"        }}\n" +
            $"    }},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: 40,\n" +
            $"    axisLabel: {{\n" +
            $"        formatter: function(value,index){{\n" +
            $"            return LimitNumericValues(value);\n" +
            $"        }}\n" +
            $"    }}\n" +
            $"}}");
        return text;
    }

    protected StringBuilder AddYAxisOptionsScatter(StringBuilder text, AxisOptions options)
    {
        text.Append(
            $"yAxis: {{\n" +
            $"    splitLine: {{\n" +
            $"        lineStyle: {{\n" +
            $"            type: 'dashed'\n" +
            $"        }}\n" +
            $"    }},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: 40,\n" +
            $"    axisLabel: {{\n" +
            $"        formatter: function(value,index){{\n" +
            $"            return LimitNumericValues(value);\n" +
            $"        }}\n" +
            $"    }}\n" +
            $"}}");
        return text;
    }
    /// <summary>
    /// The label passes through LimitNumericValues and then FormatYAxisValues, so long labels are
    /// shortened and then truncated by window width. nameGap is chosen from window.innerWidth once,
    /// when the option object is created, and is not recomputed on resize.
    /// </summary>
    protected StringBuilder AddYAxisOptionsScatterWithFormat(StringBuilder text, AxisOptions options)
    {
        var scale = options.Scale.ToString();
        text.Append(
            $"yAxis: {{\n" +
            $"    splitLine: {{\n" +
            $"        lineStyle: {{\n" +
            $"            type: 'dashed'\n" +
            $"        }}\n" +
            $"    }},\n" +
            $"    scale: {scale.ToLower()},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: window.innerWidth > 1400 ? 78 : 58,\n" +
            $"    axisLabel: {{\n" +
            $"        formatter: function(value,index){{\n" +
            $"          value = LimitNumericValues(value);\n" +
            $"          value = FormatYAxisValues(value);\n" +
            $"          return value;\n" +
            $"        }}\n" +
            $"    }}\n,"+
            $"    axisTick: {{\n" +
            $"        alignWithLabel: true\n" +
            $"    }},\n" +
            $"}}");
        return text;
    }

    /// <summary>
    /// Same as AddYAxisOptions but with split lines turned off.
    /// </summary>
    protected StringBuilder AddYAxisOptionsBase(StringBuilder text, AxisOptions options)
    {
        var inverse = options.Inverse.ToString();
        text.Append(
            $"yAxis: {{\n" +
            $"    type: 'value',\n" +
            $"    inverse: {inverse.ToLower()},\n" +
            $"    splitLine:{{\n" +
            $"        show: false\n" +
            $"    }},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: 40,\n" +
            $"    axisLabel: {{\n" +
            $"        formatter: function(value,index){{\n" +
            $"            return LimitNumericValues(value);\n" +
            $"        }}\n" +
            $"    }}\n" +
            $"}}");
        return text;
    }

    /// <summary>
    /// Shares the two-step label formatting and the width-based nameGap with
    /// AddYAxisOptionsScatterWithFormat, for a value axis that can be inverted.
    /// </summary>
    protected StringBuilder AddYAxisOptionsBaseWithFormat(StringBuilder text, AxisOptions options)
    {
        var inverse = options.Inverse.ToString();
        text.Append(
            $"yAxis: {{\n" +
            $"    type: 'value',\n" +
            $"    inverse: {inverse.ToLower()},\n" +
            $"    name: \"{EncodeJsString(options.Name)}\",\n" +
            $"    nameLocation: 'middle',\n" +
            $"    nameGap: window.innerWidth > 1400 ? 78 : 58,\n" +
            $"    axisTick: {{\n" +
            $"        alignWithLabel: true\n" +
            $"    }},\n" +
            $"    axisLabel: {{\n" +
            $"        formatter: function(value,index){{\n" +
            $"          value = LimitNumericValues(value);\n" +
            $"          value = FormatYAxisValues(value);\n" +
            $"          return value;\n" +
            $"        }}\n" +
            $"    }}\n" +
            $"}}");
        return text;
    }

    /// <summary>
    /// Emits one value y axis per grid, with gridIndex 0 to index minus 1, to pair with
    /// AddXAxisOptionsBaseWithGridIndex.
    /// </summary>
    protected StringBuilder AddYAxisOptionsBaseWithGridIndex(StringBuilder text, int index)
    {
        text.Append("yAxis: [\n");
        for (var i = 0; i < index; i++)
        {
            text.Append($"{{type: 'value', gridIndex: {i}}},\n");
        }
        text.Append("]");
        return text;
    }

    /// <summary>
    /// Horizontal counterpart of AddDataZoomOptionsVerticalStackBar: a thin slider near the bottom
    /// plus an inside zoom, both starting at options.Start and options.End.
    /// </summary>
    protected StringBuilder AddDataZoomOptionsHorizontal(StringBuilder text, ZoomOptions options)
    {
        var filter = options.Filter ? "" : "none";
        var show = options.Enable;
        var showdetails = options.ShowDetails;
        text.Append(
            $"dataZoom: [{{\n" +
            $"    start: {options.Start},\n" +
            $"    end: {options.End},\n" +
            $"    show: {show.ToString().ToLower()},\n" +
            $"    type: 'slider',\n" +
            $"    filterMode: '{filter}',\n" +
            $"    showDataShadow: false," +
            $"    showDetail: {showdetails.ToString().ToLower()}," +
            $"    handleIcon: 'M10.7,11.9v-1.3H9.3v1.3c-4.9,0.3-8.8,4.4-8.8,9.4c0,5,3.9,9.1,8.8,9.4v1.3h1.3v-1.3c4.9-0.3,8.8-4.4,8.8-9.4C19.5,16.3,15.6,12.2,10.7,11.9z M13.3,24.4H6.7V23h6.6V24.4z M13.3,19.6H6.7v-1.4h6.6V19.6z',\n" +
            $"    handleSize: '250%',\n" +
            $"    height: 4,\n" +
            $"    bottom: 10,\n" +
            $"    handleStyle: {{\n" +
            $"        color: '#fff',\n" +
            $"        shadowBlur: 3,\n" +
            $"        shadowColor: 'rgba(0, 0, 0, 0.6)',\n" +
            $"        shadowOffsetX: 2,\n" +
            $"        shadowOffsetY: 2\n" +
            $"    }}\n" +
            $"}},{{\n" +
            $"    type: 'inside',\n" +
            $"    start: {options.Start},\n" +
            $"    end: {options.End},\n" +
            $"    disabled: {(!show).ToString().ToLower()}\n" +
            $"}}]");
        return text;
    }

    /// <summary>
    /// The bar variant uses a larger handle and no custom icon, but keeps the slider-plus-inside
    /// pair that ResetZoom and SetZoom index as dataZoom[0] and dataZoom[1].
    /// </summary>
    protected StringBuilder AddDataZoomOptionsBar(StringBuilder text, ZoomOptions options)
    {
        var show = options.Enable;
        var showdetails = options.ShowDetails;
        text.Append(
            "dataZoom: [{\n" +
            $"    show: {show.ToString().ToLower()},\n" +
            $"    start: {options.Start},\n" +
            $"    end: {options.End},\n" +
            $"    showDataShadow: false,\n" +
            $"    handleSize: '350%',\n" +
            $"    height: 5,\n" +
            $"    bottom: 10,\n" +
            $"    showDetail: {showdetails.ToString().ToLower()}" +
            "},{\n" +
            $"    type: 'inside',\n" +
            $"    start: {options.Start},\n" +
            $"    end: {options.End},\n" +
            $"    disabled: {(!show).ToString().ToLower()}\n" +
            "}]");
        return text;
    }

    /// <summary>
    /// Binds both zoom components to yAxisIndex 0, so zooming acts on the vertical category axis of
    /// a horizontal bar chart.
    /// </summary>
    protected StringBuilder AddDataZoomOptionsBarHorizontal(StringBuilder text, ZoomOptions options)
    {
        var show = options.Enable;
        var showdetails = options.ShowDetails;
        text.Append(
            "dataZoom: [{\n" +
            $"    show: {show.ToString().ToLower()},\n" +
            $"    start: {options.Start},\n" +
            $"    end: {options.End},\n" +
            $"    yAxisIndex: 0,\n" +
            $"    showDataShadow: false,\n" +
            $"    width: 5,\n" +
            $"    handleSize: '350%',\n" +
            $"    left: 15,\n" +
            $"    showDetail: {showdetails.ToString().ToLower()}" +
            "},{\n" +
            $"    type: 'inside',\n" +
            $"    start: {options.Start},\n" +
            $"    end: {options.End},\n" +
            $"    disabled: {(!show).ToString().ToLower()},\n" +
            $"    yAxisIndex: 0\n" +
            "}]");
        return text;
    }

    /// <summary>
    /// Emits a single vertical slider with no inside zoom, so functions that index dataZoom[1]
    /// cannot be paired with this layout.
    /// </summary>
    protected StringBuilder AddDataZoomOptionsVertical(StringBuilder text)
    {
        text.Append("dataZoom: [{\n" +
            "    show: true,\n" +
            "    yAxisIndex: 0,\n" +
            "    filterMode: 'empty',\n" +
            "    width: 30,\n" +
            "    height: '80%',\n" +
            "    showDataShadow: false,\n" +
            "    left: '93%'\n" +
            "}]");
        return text;
    }

    /// <summary>
    /// ResetZoom writes the configured start and end into both dataZoom entries and reapplies
    /// option with notMerge. Because that discards legend selection, it then restores the legend
    /// state from the click parameters when a legend is present, using PreserveLegends, which is
    /// appended right after.
    /// </summary>
    protected StringBuilder AssignResetZoomEvent(StringBuilder text, ZoomOptions options)
    {
        text.Append(
            $"function ResetZoom(params){{\n" +
            $"    option.dataZoom[0].start = {options.Start};\n" +
            $"    option.dataZoom[0].end = {options.End};\n" +
            $"    option.dataZoom[1].start = {options.Start};\n" +
            $"    option.dataZoom[1].end = {options.End};\n" +
            $"    myChart.setOption(option, true);\n" +
            $"    if ('legend' in params.option){{\n" +
            $"        PreserveLegends(params.option);\n" +
            $"    }}\n" +
            $"}}\n"
        );
        text = AddPreserveLegends(text);
        return text;
    }

    /// <summary>
    /// The emitted PreserveLegends function is built from Strings entries concatenated in this
    /// order, followed by a literal tail of closing parentheses and braces; reordering the entries
    /// or changing the tail changes the generated script's structure.
    /// </summary>
    protected StringBuilder AddPreserveLegends(StringBuilder text)
    {
        text.Append(Strings.functionPreserveLegendsoption +
            Strings.SelectedOption_legend0_selectedn +
            Strings.ConstSelectedArrayObject_entriesselectedn +
            Strings.ConstUncheckedSelectedArray_filterkeyValueValueFalsen +
            Strings.ConstUncheckedObjectObject_fromEntriesuncheckedn +
            Strings.Unchecked_legendsObject_keysuncheckedObjectn +
            Strings.Ifunchecked_legendsNullUnchecked_legends_length0 +
            Strings.Unchecked_legends_forEachfunctionlegend +
            Strings.MyChart_dispatchAction +
            Strings.TypelegendUnSelectn +
            Strings.NameLegendn +
            "            })\n        })\n    }\n}\n");
        return text;
    }

    /// <summary>
    /// Reverts any zoom whose window is narrower than 5 percent of the range. Events carrying a
    /// batch array report the range in batch[0], others report start and end directly. For example,
    /// a zoom to start 40 and end 43 is 3 wide, so both dataZoom entries return to prevZoomStart
    /// and prevZoomEnd, and the view state captured before the reset is passed to PreserveOptions.
    /// The globals prevZoomStart and prevZoomEnd must be declared elsewhere in the page.
    /// </summary>
    protected StringBuilder AssignZoomLimitEvent(StringBuilder text)
    {
        text.Append(
            "if (option && typeof option === \"object\") {\n" +
            " myChart.on('dataZoom', function (evt) {\n" +
            " let current_options = myChart.getOption();\n" +
            "    if ('batch' in evt) {\n" +
            "        if (evt.batch[0].end - evt.batch[0].start < 5) {\n" +
            "            option.dataZoom[0].start = prevZoomStart;\n      \t" +
            "     option.dataZoom[0].end = prevZoomEnd;\n" +
            "            option.dataZoom[1].start = prevZoomStart;\n      \t" +
            "     option.dataZoom[1].end = prevZoomEnd;\n" +
            "            myChart.setOption(option, true);\n" +
            "            PreserveOptions(current_options);\n" +
            "        }\n" +
            "        else {\n      \t" +
            "     prevZoomStart = evt.batch[0].start;\n" +
            "            prevZoomEnd = evt.batch[0].end;\n" +
            "        }\n" +
            "    }\n" +
            "    else{\n" +
            "        if (evt.end - evt.start < 5) {\n" +
            "            option.dataZoom[0].start = prevZoomStart;\n      \t" +
            "     option.dataZoom[0].end = prevZoomEnd;\n" +
            "            option.dataZoom[1].start = prevZoomStart;\n      \t" +
            "     option.dataZoom[1].end = prevZoomEnd;\n" +
            "            myChart.setOption(option, true);\n" +
            "            PreserveOptions(current_options);\n" +
            "        }\n" +
            "        else{\n" +
            "            prevZoomStart = evt.start;\n" +
            "            prevZoomEnd = evt.end;\n" +
            "        }\n" +
            "    }\n" +
            " });\n" +
            "}\n"
        );
        return text;

    }

    /// <summary>
    /// Like AssignZoomLimitEvent, but it also reverts when the page's RangeOutOfBound function
    /// returns true, and it does not call PreserveOptions after reverting.
    /// </summary>
    protected StringBuilder AssignZoomLimitEventWithRange(StringBuilder text)
    {
        text.Append(
            "if (option && typeof option === \"object\") {\n" +
            " myChart.on('dataZoom', function (evt) {\n" +
            "    if ('batch' in evt) {\n" +
            "        if (evt.batch[0].end - evt.batch[0].start < 5 || RangeOutOfBound()) {\n" +
            "            option.dataZoom[0].start = prevZoomStart;\n      \t" +
            "     option.dataZoom[0].end = prevZoomEnd;\n" +
            "            option.dataZoom[1].start = prevZoomStart;\n      \t" +
            "     option.dataZoom[1].end = prevZoomEnd;\n" +
            "            myChart.setOption(option, true);\n" +
            "        }\n" +
            "        else {\n      \t" +
            "     prevZoomStart = evt.batch[0].start;\n" +
            "            prevZoomEnd = evt.batch[0].end;\n" +
            "        }\n" +
            "    }\n" +
            "    else{\n" +
            "        if (evt.end - evt.start < 5 || RangeOutOfBound()) {\n" +
            "            option.dataZoom[0].start = prevZoomStart;\n      \t" +
            "     option.dataZoom[0].end = prevZoomEnd;\n" +
            "            option.dataZoom[1].start = prevZoomStart;\n      \t" +
            "     option.dataZoom[1].end = prevZoomEnd;\n" +
            "            myChart.setOption(option, true);\n" +
            "        }\n" +
            "        else{\n" +
            "            prevZoomStart = evt.start;\n" +
            "            prevZoomEnd = evt.end;\n" +
            "        }\n" +
            "    }\n" +
            " });\n" +
            "}\n"
        );
        return text;

    }

    /// <summary>
    /// Title and subtitle are encoded into double-quoted literals, and the centred title sits 5
    /// pixels from the top.
    /// </summary>
    protected StringBuilder AddtitleOptions(StringBuilder text, string title, string subtitle)
    {
        text.Append(
            $"title: {{\n" +
            $"    text: \"{EncodeJsString(title)}\",\n" +
            $"    subtext: \"{EncodeJsString(subtitle)}\",\n" +
            $"    left: 'center',\n" +
            $"    padding: 0,\n" +
            $"    top: 5,\n" +
            $"    textStyle: {{" +
            $"      fontSize: '12%'," +
            $"      fontFamily: 'sans-serif'," +
            $"    }}" +
            $"}}\n");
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

    /// <summary>
    /// Returns a script fragment that runs inside AddtooltipOptions' formatter and uses its params,
    /// dat, rez, regress, colorSpan, lineIndex and identityIndex. When an Identity series exists it
    /// adds a y = x row and relabels the fitted line as Regression Line.
    /// </summary>
    private string AddRegressionAndIdentityLineFormatter()
    {
        return "       if (identityIndex >= 0)\n       {\n" +
               "           let Color = myChart.getVisual({ seriesIndex: identityIndex}, 'color')\n" +
               "           rez += '<p>' + colorSpan(Color) + ' Identity Line <br> x: ' +" +
               " dat[0] + ', y: ' + dat[0] + '<br> Equation: y = x</p>';\n" +
               "           regress = 'Regression '\n       }\n" +
               "       if (lineIndex >= 0)\n       {\n" +
               "           function parse(str, x)" +
               "\n           {\n               " +
               "return Function('x', `return (${ str})`)(x)\n           }\n" +
               "           let color = myChart.getVisual({ seriesIndex: lineIndex}, 'color')\n" +
               "           let expression = myRegression.expression.replace(/x/g, '*x').replace('e^'," +
               " '*Math.exp').replace('^', '**').replace('ln(*x)', '*Math.log(x)');\n" +
               "           let yValueOfLine = LimitNumericValues(parse(expression, params.value[0]));\n" +
               "           let regStr = myRegression.expression.replace(' + -', ' - ');\n" +
               "           let nums = regStr.match (/\\d+\\.\\d+/g);\n" +
               "           if (nums) nums.forEach(x => regStr = regStr.replace(x," +
               " (Math.round((parseFloat(x) + Number.EPSILON) * 100) / 100)));\n" +
               "           rez += '<p>' + colorSpan(color) + regress + 'Line <br> x: ' + dat[0] + ', y: ' + yValueOfLine + '<br> Equation: ' + regStr + '</p>';\n       }\n";
    }
    /// <summary>
    /// Per-item tooltip for point series: it shows the series name, HTML-encoded, with x and y
    /// shortened by LimitNumericValues, then adds rows for the regression and identity lines when
    /// series named 'line' or 'Identity' exist in option.
    /// </summary>
    protected StringBuilder AddtooltipOptions(StringBuilder text)
    {
        text.Append(
            "tooltip: {\n" +
            "   confine: 'true',\n" +
            "   trigger: 'item',\n" +
            "   axisPointer: {\n" +
            "       type: 'cross',\n" +
            "       label : {\n" +
            "           formatter: function (params){\n" +
            "               return LimitNumericValues (params.value)\n" +
            "           }\n" +
            "       }\n" +
            "   },\n" +
            "   formatter: function (params) {\n" +
            "       var colorSpan = color => '<span style=\"display:inline-block;margin-right:5px;border-radius:10px;width:9px;height:9px;background-color:' + color + '\"></span>';\n" +
            "       dat = params.value.map(d => LimitNumericValues(d));\n" +
            "       let rez = '<p>' + colorSpan(params.color) + ' ' + echarts.format.encodeHTML(params.seriesName) + '<br> x: ' + dat[0] + ', y: ' + dat[1] + '</p>';\n" +
            "       let lineIndex = option.series.map(a => a.name).indexOf('line');\n" +
            "       let identityIndex = option.series.map(a => a.name).indexOf('Identity');\n" +
            "       let regress = '';\n" +
            "       " + AddRegressionAndIdentityLineFormatter() + ";" +
            "       return rez;\n    }\n}\n"
        );
        return text;
    }

    /// <summary>
    /// For values with fewer than 20 entries, lists each entry next to data[i].name, so the global
    /// data must be an array of objects with a name whose indexes match the value positions; longer
    /// values show only the marker and item name.
    /// </summary>
    protected StringBuilder AddtooltipOptionsBase(StringBuilder text)
    {
        text.Append(
            "tooltip: {\n" +
            "  confine: 'true',\n" +
            "  formatter: function(params){\n" +
            "    if (params.value.length < 20) {" +
            "\n      let tt = `${params.marker} ${echarts.format.encodeHTML(params.name)} <br>`;\n" +
            "      let i = 0;\n" +
            "      params.value.forEach(element => {\n" +
            "        tt += `${echarts.format.encodeHTML(data[i].name)}: ${element} <br>`;\n" +
            "        i++;\n" +
            "      });\n" +
            "      return tt;\n" +
            "    }\n" +
            "    else{\n" +
            "      return `${params.marker} ${echarts.format.encodeHTML(params.name)}`;\n" +
            "    }\n" +
            "  }\n" +
            "}"
        );
        return text;
    }

    /// <summary>
    /// Axis-triggered tooltip with a cross pointer, which shows every series at the hovered axis
    /// position.
    /// </summary>
    protected StringBuilder AddtooltipOptionsOnAxis(StringBuilder text)
    {
        text.Append("tooltip: {" +
            "     confine: 'true',\n" +
            "    trigger: 'axis',\n" +
            "    axisPointer: {\n" +
            "        type: 'cross'\n" +
            "    }\n" +
            "}"
        );
        return text;
    }

    protected StringBuilder AddtooltipOptionsOnItem(StringBuilder text)
    {
        text.Append("tooltip: {" +
            "     confine: 'true',\n" +
            "    trigger: 'item',\n" +
            "    axisPointer: {\n" +
            "        type: 'cross'\n" +
            "    }\n" +
            "}"
        );
        return text;
    }

    /// <summary>
    /// legenddata is inserted verbatim inside brackets, so it must be a comma-separated list of
    /// quoted names.
    /// </summary>
    protected StringBuilder AddlegendOptions(StringBuilder text, string legenddata)
    {
        text.Append(
            $"legend: {{\n" +
            $"    data: [{legenddata}],\n" +
            $"    bottom: 20\n" +
            $"}}\n"
        );
        return text;
    }

    protected StringBuilder AddlegendOptionsScroll(StringBuilder text, string legenddata)
    {
        text.Append(
            $"legend: {{\n" +
            $"type: 'scroll',\n" +
            $"data: [{legenddata}],\n" +
            $"bottom: 20\n" +
            $"}}\n"
        );
        return text;
    }

    protected StringBuilder AddlegendOptionsBase(StringBuilder text)
    {
        text.Append(
            "legend: {\n" +
            "    bottom: 5\n" +
            "}"
        );
        return text;
    }

    protected StringBuilder AddlegendOptionsBaseWithScrollBottom(StringBuilder text)
    {
        text.Append(
            "legend: {\n" +
            "    bottom: 5,\n" +
            "    type: 'scroll'\n" +
            "}"
        );
        return text;
    }

    /// <summary>
    /// The top offset of 50 leaves room for the title block above the legend, and the smaller font
    /// keeps more items on one scrolling row.
    /// </summary>
    protected StringBuilder AddlegendOptionsBaseWithScrollTop(StringBuilder text)
    {
        text.Append(
            "legend: {\n" +
            "    top: 50,\n" +
            "    type: 'scroll',\n" +
            "    padding: 0,\n" +
            "    width: '95%',\n" +
            "    textStyle: {\n" +
            "        fontSize: '10'" +
            "    }\n" +
            "}"
        );
        return text;
    }

    /// <summary>
    /// legenddata is inserted verbatim as the legend data list, and legend item tooltips show the
    /// full names.
    /// </summary>
    protected StringBuilder AddlegendOptionsBaseWithScrollData(StringBuilder text, string legenddata)
    {
        text.Append(
            $"legend: {{" +
            $"\n    top: 25," +
            $"\n    //right: 10," +
            $"\n    type: 'scroll'," +
            $"\n    orient: 'horizontal'," +
            $"\n    show: true,"+
            $"\n    formatter: function(name){{\n"+
            $"      let newname = name;/*\n"+
            $"        if (name.length >= 15){{\n"+
            $"          newname = name.substring(0, 8).concat('..');\n"+
            $"        }}\n"+
            $"        if (window.innerWidth < 1400 && name.length >= 8){{\n"+
            $"          newname = name.substring(0, 5).concat('..');\n"+
            $"        }}\n"+
            $"        if (window.innerWidth < 1200 && name.length > 5){{\n"+
            $"          newname = name.substring(0, 3).concat('..');\n"+
            $"        }}\n"+
            $"        if (window.innerWidth < 800 && name.length > 5 ){{\n"+
            $"          newname = name.substring(0, 1).concat('..');\n"+
            $"        }}*/\n"+
            $"      return newname;\n"+
            $"    }}," +
            $"\n    data: [{legenddata}],"+
            $"\n    tooltip: {{"+
            $"\n      confine: 'true',"+
            $"\n      show: true"+
            $"\n    }}" +
            "\n}\n"
        );
        return text;
    }

    /// <summary>
    /// Later checks override earlier ones, but each tests the original name length. For example, an
    /// 18-character name at a window width of 1300 becomes its first 8 characters plus "..", then
    /// its first 5 plus "..", and the result is the 5-character form.
    /// </summary>
    protected virtual StringBuilder AddlegendOptionsWithVerticalScroll(StringBuilder text)
    {
        text.Append("legend: {" +
            "\n    top: 50," +
            "\n    right: 10," +
            "\n    type: 'scroll'," +
            "\n    orient: 'vertical'," +
            "\n    show: true,"+
            "\n    formatter: function(name){"+
            "\n      let newname = name;"+
            "\n        if (name.length >= 15){"+
            "\n          newname = name.substring(0, 8).concat('..');"+
            "\n        }"+
            "\n        if (window.innerWidth < 1400 && name.length >= 8){"+
            "\n          newname = name.substring(0, 5).concat('..');"+
            "\n        }"+
            "\n        if (window.innerWidth < 1200 && name.length > 5){"+
            "\n          newname = name.substring(0, 3).concat('..');"+
            "\n        }"+
            "\n        if (window.innerWidth < 750 && name.length > 3){"+
            "\n          newname = name.substring(0, 1).concat('..');"+
            "\n        }"+
            "\n      return newname;"+
            "\n    }," +
            "\n    tooltip: {"+
            "\n      confine: 'true',"+
            "\n      show: true"+
            "\n    }" +
            "\n}");
        return text;
    }

    /// <summary>
    /// Computes the regression with ecStat in the page and sorts its points by x, so the line draws
    /// left to right and the last point has the largest x, which AddRegressionLineSeries uses as
    /// its markPoint position.
    /// </summary>
    protected StringBuilder InitializeRegressionOptions(StringBuilder text, string regressiontype, string Data)
    {
        text.Append(
            $"var myRegression = ecStat.regression('{regressiontype}', {Data});\n" +
            $"myRegression.points.sort(function(a, b) {{\n" +
            $"return a[0] - b[0];\n" +
            $"}});\n"
        );
        return text;
    }

    /// <summary>
    /// Defines the global regressionType and fills myRegression from GetRegressionPoints, which the
    /// page must define before this line runs.
    /// </summary>
    protected StringBuilder InitializeRegressionOptions(StringBuilder text, string regressiontype)
    {
        text.Append(
            $"var regressionType = '{regressiontype}';\n" +
            $"var myRegression = GetRegressionPoints(regressionType);\n"
        );
        return text;
    }

    /// <summary>
    /// Wraps the values in brackets as the global data array; the trailing comma left by
    /// GetSingleDataRecord is valid inside a JavaScript array literal.
    /// </summary>
    protected StringBuilder InsertData(StringBuilder text, string datavalues)
    {
        text.Append(
            $"var data = [{datavalues}];\n"
        );
        return text;
    }

    /// <summary>
    /// Creates the page globals that every other fragment uses: myChart is bound to the container
    /// with the given id, and option starts as null until the option object is assigned.
    /// </summary>
    protected virtual StringBuilder AddInitCode(StringBuilder text, string containerid)
    {
        text.Append(
            "var dom = document.getElementById(\"" + containerid + "\");\n"
            + "var myChart = echarts.init(dom);\n"
            + "var app = {};\n"
            + "option = null;\n"
        );
        return text;
    }

    /// <summary>
    /// Emits FormatYAxisValues, which truncates string labels by window width; later checks
    /// override earlier ones and all test the original length. For example, "1234567890" at width
    /// 1000 becomes "12345678..", then "12345..", then "123..", which is returned.
    /// </summary>
    protected StringBuilder AddFormatYAxisValues(StringBuilder text)
    {
        text.Append(
            "function FormatYAxisValues(value){\n" +
            "   let val = value;\n" +
            "   if (value.length >= 10){\n" +
            "       val = value.substring(0, 8).concat('..');\n" +
            "   }\n" +
            "   if (window.innerWidth < 1400 && value.length >= 8){\n" +
            "       val = value.substring(0, 5).concat('..');\n" +
            "   }\n" +
            "   if (window.innerWidth < 1200 && value.length > 5){\n" +
            "       val = value.substring(0, 3).concat('..');\n" +
            "   }\n" +
            "   if (window.innerWidth < 800 && value.length > 3){\n" +
            "       val = value.substring(0, 2).concat('..');\n" +
            "   }\n" +
            "  return val;\n" +
            "}\n");
        return text;
    }

    /// <summary>
    /// Emits LimitNumericValues, which returns non-numeric input unchanged, writes values of 1e15
    /// or more and nonzero values below 0.01 in exponential form, and otherwise scales by T, B, M
    /// or K and rounds to two decimals. For example 1234567 becomes 1.23M, 0.005 becomes 5e-3 and 0
    /// becomes 0.
    /// </summary>
    protected StringBuilder AddLimitNumericValues(StringBuilder text)
    {
        text.Append(
            "function LimitNumericValues(value){\n" +
            "  if(isNaN(value))\n" +
            "   return value;\n" +
            "  let val = value;\n" +
            "  let suffix = '';\n" +
            "  if (Math.abs(value) >= 1000000000000000) {\n" +
            "      val = value.toExponential(2).replace('.00', '')\n      return val;\n" +
            "  }\n" +
            "  if (Math.abs(value) >= 1000000000000) {\n" +
            "      val = value/1000000000000;\n      suffix = 'T';\n" +
            "  }\n" +
            "  else if (Math.abs(value) >= 1000000000) {\n" +
            "      val = value/1000000000;\n      suffix = 'B';\n" +
            "  }\n" +
            "  else if (Math.abs(value) >= 1000000) {\n" +
            "      val = value/1000000;\n      suffix = 'M';\n" +
            "  }\n" +
            "  else if (Math.abs(value) >= 1000) {\n" +
            "      val = value/1000;\n      suffix = 'K';\n" +
            "  }\n" +
            "  else if (Math.abs(value) >= 0.01 || Math.abs(value) == 0) {\n" +
            "      val = value;\n" +
            "  }\n" +
            "  else{\n" +
            "      val = value.toExponential(2).replace('.00', '')\n      return val;\n" +
            "  }\n" +
            "  val = (Math.round((val + Number.EPSILON) * 100) / 100)  + suffix;\n" +
            "  val = val.replace('.00', '');\n" +
            "  return val;\n" +
            "}\n");
        return text;
    }

    /// <summary>
    /// The theme argument is written as an assignment expression, so it passes the theme string to
    /// echarts.init and also sets a page global named theme. The theme value is inserted unescaped
    /// inside single quotes.
    /// </summary>
    protected StringBuilder AddInitCodeWithTheme(StringBuilder text, string containerid, string theme)
    {
        text.Append(
            "var dom = document.getElementById(\""
            + containerid
            + "\");\n"
            + "var myChart = echarts.init(dom, theme = '" + theme + "');\n"
            + "var app = {};\n"
            + "option = null;\n"
        );
        return text;
    }

    /// <summary>
    /// Closes the head immediately; styles, container and scripts are all written into the body
    /// that follows.
    /// </summary>
    protected StringBuilder AddHtmlHeaderStart(StringBuilder text)
    {
        text.Append("<!DOCTYPE html>\n" +
                    "<html style=\"height: 100%\">\n" +
                    "<head>\n" +
                    "<meta charset=\"utf-8\">\n" +
                    "</head>\n"
        );
        return text;
    }

    protected StringBuilder AddHtmlHeaderEnd(StringBuilder text)
    {
        text.Append(
            "</html>\n"
        );
        return text;
    }

    protected StringBuilder AddBodyStart(StringBuilder text)
    {
        text.Append(
            "<body style=\"height:100%; margin: 0\">\n"
        );
        return text;
    }
    protected StringBuilder AddBodyEnd(StringBuilder text)
    {
        text.Append(
            "</body>\n"
        );
        return text;
    }

    /// <summary>
    /// Same markup as the base AddContainerDivs but not virtual, so subclass overrides of
    /// AddContainerDivs do not affect it.
    /// </summary>
    protected StringBuilder AddUniqueContainerDiv(StringBuilder text, string containerid)
    {
        text.Append(
            "<div id=\"" + containerid + "\" style=\"height:100%\"></div>\n"
        );
        return text;
    }

    /// <summary>
    /// Adds external libraries to render code, so that render process will be able to use the addes libraies
    /// </summary>
    /// <param name="text"> Render code</param>
    /// <returns> RenderCode as string</returns>
    protected virtual StringBuilder AddLibraries(StringBuilder text)
    {
        text.Append(
            "<script type=\"text/javascript\" src=\"https://cdn.jsdelivr.net/npm/echarts@5/dist/echarts.min.js\"></script>\n" +

            "<script type=\"text/javascript\" src=\"https://cdn.jsdelivr.net/npm/echarts-gl@1/dist/echarts-gl.min.js\"></script>\n" +

            "<script type=\"text/javascript\" src=\"https://cdn.jsdelivr.net/npm/echarts-stat@1/dist/ecStat.min.js\"></script>\n" +

            "<script type=\"text/javascript\" src=\"https://cdn.jsdelivr.net/npm/echarts@5/dist/extension/dataTool.min.js\"></script>\n" +

            "<script type=\"text/javascript\" src=\"https://cdn.jsdelivr.net/npm/echarts@5/map/js/china.js\"></script>\n" +

            "<script type=\"text/javascript\" src=\"https://cdn.jsdelivr.net/npm/echarts@5/map/js/world.js\"></script>\n" +

            "<script type=\"text/javascript\" src=\"https://cdn.jsdelivr.net/npm/echarts@5/dist/extension/bmap.min.js\"></script>\n" +

            "<script type=\"text/javascript\" src=\"https://ajax.googleapis.com/ajax/libs/jquery/3.5.1/jquery.min.js\"></script>\n"
        );
        return text;
    }

    /// <summary>
    /// Emits two grids, the first limited by a bottom percentage and the second by a top
    /// percentage, for layouts that use the grid-index axis builders with an index of 2.
    /// </summary>
    protected StringBuilder AddGrid(StringBuilder text, int top, int bottom)
    {
        text.Append(
            $"grid: [\n" +
            $"    {{bottom: '{bottom}%'}},\n" +
            $"    {{top: '{top}%'}}\n" +
            $"]\n");
        return text;
    }

    /// <summary>
    /// Returns a loading overlay call together with its own GetImage definition, for pages that do
    /// not include the one from AssignOptions.
    /// </summary>
    public string ShowLoading()
    {
        return "myChart.showLoading({\n" +
                "    text: 'Loading...',\n" +
                "    showSpinner: false\n" +
                "});\n"
            + "function GetImage(){\n"+
              "   var img = new Image();\n"+
              "   img.src = myChart.getDataURL({\n"+
              "       pixelRatio: 2,\n"+
              "       backgroundColor: '#fff'\n"+
              "   });\n"+
              "   return img.outerHTML;\n"+
              "}\n";
    }

    public string HideLoading()
    {
        return "myChart.hideLoading();\n"
             + "function GetImage(){\n"+
              "   var img = new Image();\n"+
              "   img.src = myChart.getDataURL({\n"+
              "       pixelRatio: 2,\n"+
              "       backgroundColor: '#fff'\n"+
              "   });\n"+
              "   return img.outerHTML;\n"+
              "}\n";
    }

    /// <summary>
    /// Refresh captures the live option state, reapplies the stored option with notMerge, then
    /// hands the captured state to PreserveOptions so that subclasses can restore interactive
    /// changes.
    /// </summary>
    protected virtual StringBuilder AddRefreshChart(StringBuilder text)
    {
        text.Append(
            $"function Refresh(){{\n" +
            $"    let current_options = myChart.getOption();\n" +
            $"    myChart.setOption(option, true);\n" +
            $"    PreserveOptions(current_options);\n" +
            $"}}\n"
        );
        return text;
    }

    /// <summary>
    /// The base PreserveOptions is empty, so Refresh and the zoom limit handlers restore nothing
    /// unless a subclass overrides this to emit a body.
    /// </summary>
    protected virtual StringBuilder AddPreserveOptions(StringBuilder text)
    {
        text.Append("function PreserveOptions(current_options){}\n");
        return text;
    }

    /// <summary>
    /// ToggleLegends flips the stored option's legend.show and merges only that flag into the
    /// chart, keeping the stored option in step so that later Refresh calls keep the choice.
    /// </summary>
    protected StringBuilder AddToggleLegends(StringBuilder text)
    {
        text.Append(
            $"function ToggleLegends(){{\n" +
            $"   let current_options = myChart.getOption();\n" +
            $"   option.legend.show = !option.legend.show;\n" +
            $"   myChart.setOption({{\n" +
            $"       legend:{{\n" +
            $"           show: option.legend.show\n" +
            $"       }},\n" +
            $"   }});\n   PreserveOptions(current_options);\n}}\n");
        return text;
    }

    /// <summary>
    /// The base version adds no scaling functions; renderers that set SupportsScaling override it.
    /// </summary>
    protected virtual StringBuilder AddScaleAxes(StringBuilder text)
    {
        return text;
    }

    /// <summary>
    /// ToggleZoom reads the slider's current visibility and calls SetZoom with the opposite value,
    /// which shows the slider and enables the inside zoom together or hides and disables both; it
    /// assumes dataZoom[0] is the slider and dataZoom[1] the inside zoom.
    /// </summary>
    protected StringBuilder AddToggleZoomOptions(StringBuilder text)
    {
        text.Append(
        "function ToggleZoom(){\n" +
        "  var enabled = myChart.getOption().dataZoom[0].show;\n" +
        "  SetZoom(!enabled);\n" +
        "}\n" +
        "function SetZoom(flag){\n" +
        "  myChart.setOption({\n" +
        "      dataZoom:[{\n" +
        "          show: flag\n" +
        "      },{\n" +
        "          disabled: !flag\n" +
        "      }]\n" +
        "  });\n" +
        "}\n");
        return text;
    }

    /// <summary>
    /// Reads legend selection through the chart's internal _api model, selects every legend item,
    /// and then inverts the selection if all items had been selected. The result alternates between
    /// all selected and none selected.
    /// </summary>
    protected StringBuilder AddSelectUnselectLegends(StringBuilder text)
    {
        text.Append(
            "function SelectUnselectLegends(){\n" +
            "    var selected = myChart._api.getModel().option.legend[0].selected;\n" +
            "    let allSelected = !(Object.values(selected).indexOf(false) > -1);" +
            "    myChart.dispatchAction({\n" +
            "        type: 'legendAllSelect'\n" +
            "    });\n" +
            "    if (allSelected) {\n" +
            "      myChart.dispatchAction({\n" +
            "          type: 'legendInverseSelect'\n" +
            "      });\n" +
            "    }\n" +
            "}\n");
        return text;
    }

    protected StringBuilder AddSelectAllLegends(StringBuilder text)
    {
        text.Append(
            "function SelectAllLegends(){\n" +
            "    myChart.dispatchAction({\n" +
            "        type: 'legendAllSelect'\n" +
            "    });\n" +
            "}\n");
        return text;
    }

    /// <summary>
    /// Selecting all and then inverting the selection leaves every legend item unselected, whatever
    /// the starting state.
    /// </summary>
    protected StringBuilder AddUnselectAllLegends(StringBuilder text)
    {
        text.Append(
            "function UnselectAllLegends(){\n" +
            "    myChart.dispatchAction({\n" +
            "        type: 'legendAllSelect'\n" +
            "    });\n" +
            "    myChart.dispatchAction({\n" +
            "        type: 'legendInverseSelect'\n" +
            "    });\n" +
            "}\n");
        return text;
    }

    protected virtual StringBuilder AddToggleAxisLabels(StringBuilder text)
    {
        text.Append(
            "function ToggleAxisLabels(){\n" +
            "  ToggleXAxisLabels();\n" +
            "  ToggleYAxisLabels();\n" +
            "}\n");
        return text;
    }

    /// <summary>
    /// lastXLabel starts as the axis name and alternates with an empty string. For an axis named
    /// "Time", the first call hides the name and the second restores "Time". This requires
    /// option.xAxis to be a single object, not an array.
    /// </summary>
    protected virtual StringBuilder AddToggleXAxisLabels(StringBuilder text)
    {
        text.Append(
        "var lastXLabel = option.xAxis.name;\n" +
        "function ToggleXAxisLabels(){\n" +
        "  lastXLabel = lastXLabel == '' ? option.xAxis.name : '';\n" +
        "  myChart.setOption({\n" +
        "      xAxis: {\n" +
        "          name: lastXLabel\n" +
        "      }\n" +
        "  });\n" +
        "}\n");
        return text;
    }

    /// <summary>
    /// Same alternation as ToggleXAxisLabels, for the y axis name, and it requires option.yAxis to
    /// be a single object.
    /// </summary>
    protected virtual StringBuilder AddToggleYAxisLabels(StringBuilder text)
    {
        text.Append(
        "var lastYLabel = option.yAxis.name;\n" +
        "function ToggleYAxisLabels(){\n" +
        "  lastYLabel = lastYLabel == '' ? option.yAxis.name : '';\n" +
        "  myChart.setOption({\n" +
        "      yAxis: {\n" +
        "          name: lastYLabel\n" +
        "      }\n" +
        "  });\n" +
        "}\n");
        return text;
    }
    /// <summary>
    /// Flips the first series' label visibility in both the live snapshot and the stored option,
    /// reapplies option with notMerge, and passes the snapshot to PreserveOptions. The first series
    /// must already have a label object.
    /// </summary>
    protected virtual StringBuilder AddTogglePlotLabels(StringBuilder text)
    {
        text.Append(
             "function TogglePlotLabels(){\n" +
             "   let current_options = myChart.getOption();\n" +
             "   let show = !myChart.getOption().series[0].label.show;" +
             "   current_options.series[0].label.show = option.series[0].label.show = show;\n" +
             "   myChart.setOption(option, true);\n" +
             "   PreserveOptions(current_options);\n}\n");
        return text;
    }

    /// <summary>
    /// The base version adds nothing; plot properties that implement ISupportsTrendLine rely on an
    /// override to emit a regression-type setter.
    /// </summary>
    protected virtual StringBuilder AddSetRegressionType(StringBuilder text)
    {
        return text;
    }
}
