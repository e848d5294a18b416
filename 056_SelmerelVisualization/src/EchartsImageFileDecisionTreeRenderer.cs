/*
 * Builds the closing HTML for a decision-tree image page, extending the image file renderer with a
 * centred, zoomable container and +/- buttons. The zoom buttons open the `zoomin` div and
 * AddFunctions closes it with `</div>`, so SetClosingRenderCode must keep them in this order with
 * the image in between.
 */
using System.Linq;
using System.Text;
using Selmerel.Visualization;

namespace Selmerel.Visualization;

public class EchartsImageFileDecisionTreeRenderer : EchartsImageFileRenderer
{
    public override string SetClosingRenderCode(PlotPropertiesBase plotProperties)
    {
        var javascriptfiletext = new StringBuilder();
        // Unlike the base version, this sequence does not call AddScriptEnd first.
        javascriptfiletext = AddTitle(javascriptfiletext, plotProperties);
        javascriptfiletext.Append(AddZoomButtons());
        javascriptfiletext = AddImageFile(javascriptfiletext, plotProperties);
        javascriptfiletext.Append(AddFunctions());
        javascriptfiletext = AddBodyEnd(javascriptfiletext);
        javascriptfiletext = AddHtmlHeaderEnd(javascriptfiletext);
        return javascriptfiletext.ToString();
    }

    public override StringBuilder AddStyles(StringBuilder text)
    {
        // Body overflow is hidden, so scrolling happens inside .main, which is 88% of the viewport
        // height and scrolls on overflow. The transition animates each size change over half a
        // second.
        text.Append(
            @"<style type = ""text/css"">
   body {
       overflow: hidden;
   }
   .zoomin {
       position: relative;
       display: flex;
       justify-content: center;
       align-items: center;
       height: 100vh;
    }
   .zoomin img {
       max-height: none;
       max-width: none;
       -webkit-transition: all 0.5s ease;
       -moz-transition: all 0.5s ease;
       -ms-transition: all 0.5s ease;
       transition: all 0.5s ease;
    }
   .zoom-controls {
       position: absolute;
       top: 10px;
       left: 10px;
    }
   .main {
       width: 100%;
       height: 88%;
       text-align: center;
       overflow: auto;
    }
</style>
");
        return text;
    }
    public override string AddZoomButtons()
    {
        return @"<div class=""zoomin"">
   <div class=""zoom-controls"">
       <button onClick=""resize(1)"">+</button>
       <button onClick=""resize(-1)"">-</button>
   </div>
";
    }
    public override string AddFunctions()
    {
        // resize adds or removes 100px from both the width and height of the element with id "map"
        // on each click, with no limit. resizeWindow only logs sizes, on load and on every window
        // resize.
        return @"</div>
   <script>
       function resize(direction) {
           var delta = 100 * direction;
           var element = document.getElementById('map');
           var positionInfo = element.getBoundingClientRect();
           element.style.width = positionInfo.width + delta + 'px';
           element.style.height = positionInfo.height + delta + 'px';
       }
      function resizeWindow()
       {
           var windowHeight = window.innerHeight;
           console.log(windowHeight);
           var img = document.querySelector('.zoom-container');
           console.log(img.clientHeight);
       }
       window.onload = resizeWindow;
       window.onresize = resizeWindow;
   </script>
";
    }
}
