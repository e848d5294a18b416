/*
 * Produces an HTML page that displays an image file instead of an interactive chart. Hooks that
 * would embed data, add container divs or initialise a chart return nothing or leave the text
 * unchanged. The remaining overrides supply a title, the image block, styles, zoom scripts and
 * external stylesheet and script tags. SetClosingRenderCode fixes the order: close the script, add
 * the title and image, then close the body and html.
 */
using System;
using System.Linq;
using System.Text;
using Selmerel.Visualization;


namespace Selmerel.Visualization;

//Contains all the rendering specific code to render an Image File.
public class EchartsImageFileRenderer : EchartsPlotRenderer
{
    public override string SetClosingRenderCode(PlotPropertiesBase plotProperties)
    {
        var javascriptfiletext = new StringBuilder();
        javascriptfiletext = AddScriptEnd(javascriptfiletext);
        javascriptfiletext = AddTitle(javascriptfiletext, plotProperties);
        javascriptfiletext = AddImageFile(javascriptfiletext, plotProperties);
        javascriptfiletext = AddBodyEnd(javascriptfiletext);
        javascriptfiletext = AddHtmlHeaderEnd(javascriptfiletext);
        return javascriptfiletext.ToString();
    }

    public override string StartEmbedData()
    {
        return string.Empty;
    }

    public override StringBuilder AddTitle(StringBuilder text, PlotPropertiesBase plotPropertiesBase)
    {
        // The title is inserted into the heading exactly as given.
        text.Append("<h1 style=\"text-align: center; font-family: sans-serif; font-size: 12px; font-weight: bold; color: #464646; margin: 4px\">" + plotPropertiesBase.Title + "</h1>\n");
        return text;
    }

    public override string AddImage(string ImageFilePath)
    { 
        // Only the text after the last backslash is kept, so "C:\out\tree.png" becomes "tree.png".
        // The image must therefore sit beside the generated page. Paths without backslashes are
        // used whole.
        string[] Directoryplussplits = ImageFilePath.Split('\\');
        ImageFilePath = Directoryplussplits[Directoryplussplits.Length - 1];
        // The image is a CSS background, which gives the div no height of its own; the 52 line
        // breaks hold it open.
        return @"<div class=""row"" id=""datamodelimg"" style=""background-image: url('" + ImageFilePath + @"')"">
   <br><br><br><br><br>
   <br><br><br><br><br>
   <br><br><br><br><br>
   <br><br><br><br><br>
   <br><br><br><br><br>
   <br><br><br><br><br>
   <br><br><br><br><br>
   <br><br><br><br><br>
   <br><br><br><br><br>
   <br><br><br><br><br>
   <br><br>
</div>
";
    }
    public override string AddFunctions()
    {
        // zoomin and zoomout change the width of element "map" by 100px per step. zoomLimit caps
        // this at four steps in either direction, so the width stays within 400px of its starting
        // value.
        return @"<script>
           var zoomLimit = 0;
           function zoomin() {
               var myImg = document.getElementById(""map"");
               var currWidth = myImg.clientWidth;
               if (zoomLimit >= 4) return false;
               else {
                   myImg.style.width = (currWidth + 100) + ""px"";
                   zoomLimit += 1;
               }
           }
           function zoomout() {
               var myImg = document.getElementById(""map"");
               var currWidth = myImg.clientWidth;
               if (zoomLimit <= -4) return false;
               else {
                   myImg.style.width = (currWidth - 100) + ""px"";
                   zoomLimit -= 1;
               }
           }
";
    }
    public override StringBuilder AddStyles(StringBuilder text)
    {
        // Images inside .main scale to the full container width and keep their aspect ratio.
        text.Append(@"<style>
.main {
    padding: 16px;
    width: 100%;
    height: auto;
    overflow-x: auto;
}
.main img {
    height:auto;
    width:100%;
}
</style>
");
        
        return text;
    }
    /// <summary>
    /// The image page needs no chart container, so none is added.
    /// </summary>
    public override StringBuilder AddContainerDivs(StringBuilder text,string id = "", PlotPropertiesBase plotPropertiesBase = null)
    {
        return text;
    }
    protected override StringBuilder AddLibraries(StringBuilder text)
    {
        text.Append(@"<link rel=""stylesheet"" href=""https://maxcdn.bootstrapcdn.com/bootstrap/3.4.1/css/bootstrap.min.css"">
<script type=""text/javascript"" src=""https://ajax.googleapis.com/ajax/libs/jquery/3.5.1/jquery.min.js""></script>
");
        return text;        
    }
    protected override StringBuilder AddScriptStart(StringBuilder text)
    {
        text.Append(@"<script type=""text/javascript"" src=""https://cdn.rawgit.com/asvd/dragscroll/master/dragscroll.js""></script>
");
        return text;
    }
    /// <summary>
    /// No chart is created, so there is no initialisation code.
    /// </summary>
    protected override StringBuilder AddInitCode(StringBuilder text, string containerid)
    {
        return text;
    }
}
