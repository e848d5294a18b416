/*
 * Builds a self-contained HTML page string that shows a centered "Loading..." panel, captures that
 * panel as an image once loaded, and posts the image to the hosting browser control.
 * GetRenderingHtml splices the style, body markup and script into one template. The script uses
 * the html2canvas library loaded in the head.
 */
using System.Text;

namespace Selmerel.TransferFlowUI.Visualization_Dashboard.Analytics_Workbench.Htmls
{
    public class AnalyticsWorkbenchRenderingHtml
    {
        public string GetRenderingHtml()
        {
            // The double-dollar raw string makes only double braces interpolate, so single braces
            // in the embedded CSS and JavaScript pass through literally.
            var htmlData = $$"""
                             <!DOCTYPE html>
                             <html lang='en'>
                                <head>
                                    <meta charset='utf - 8'>
                                    <meta name='viewport' content='width = device - width, initial - scale = 1'>
                                    <script src='https://cdn.jsdelivr.net/npm/html2canvas@1.0.0-rc.5/dist/html2canvas.min.js'></script>
                             {{AddStyles()}}   </head>
                                 <body style="padding:0px; margin: 0px;">
                             {{AddRenderingUi()}}{{AddJavaScript()}}   </body>
                             </html>

                             """;
            return htmlData;
        }

        string AddStyles()
        {
            var style = new StringBuilder();
            style.Append("""
                          <style>
                          .rendering-container {
                          background-color:white; font-family:system-ui; font-size:14px; height: 100%; width: 100%; position: fixed; display: flex; justify-content: center; align-items: center;}
                          </style>

                          """);
            return style.ToString();
        }

        string AddRenderingUi()
        {
            var body = new StringBuilder();
            body.Append("""
             <div id="ShowRendering" class="rendering-container" style ="">
               <div class="rendering-img">
                   <p>Loading...</p>   </div>
             </div>

             """);
            return body.ToString();
        }

        string AddJavaScript()
        {
            var script = new StringBuilder();
            // The script comes after the ShowRendering div in the body, so the element already
            // exists when GetImage runs immediately. The result is sent through CefSharp as an img
            // tag whose source is the canvas data URL.
            script.Append("""
             <script type='text/javascript'>
               function GetImage() {
                 let div = document.getElementById('ShowRendering');
                 html2canvas(div).then(
                   function (canvas) {
                       CefSharp.PostMessage(`<img src="${canvas.toDataURL()}">`);
                   })
               }
               GetImage();
             </script>

             """);
            return script.ToString();
        }
    }
}
