/*
 * Produces a minimal HTML page that centers one piece of text and, once loaded, posts a canvas
 * snapshot of that text to the host through CefSharp.PostMessage. The fixed-message error pages
 * use it to render their localized strings.
 */
using System.Text;

namespace Selmerel.QueryEditor
{
    public class HtmlDesignTemplates
    {
        /// <summary>
        /// The id ShowText is the element the script captures. Height 100% with a flex box centers
        /// the text both horizontally and vertically.
        /// </summary>
        public static string CenteredDiv(string text)
        {
            return "<div id=\"ShowText\" style=\"height:100%; display: flex; justify-content: center; align-items:center;\"> " +text + "</div>";
        }

        public static string GetCenteredText(string text)
        {
            return
                "<html lang='en'>\n" +
                    "   <head>\n" +
                    "       <meta charset='utf - 8'>\n" +
                    "       <meta name='viewport' content='width = device - width, initial - scale = 1'>\n" +
                    "       <link rel='stylesheet' href='https://maxcdn.bootstrapcdn.com/bootstrap/4.5.2/css/bootstrap.min.css'>\n" +
                    "       <script src='https://ajax.googleapis.com/ajax/libs/jquery/3.5.1/jquery.min.js'></script>\n" +
                    "       <script src='https://cdn.jsdelivr.net/npm/html2canvas@1.0.0-rc.5/dist/html2canvas.min.js'></script>\n" +
                    "   </head>\n" +
                    "   <body>\n" +
                CenteredDiv(text)+
                    AddJavaScript() +
                    "   </body>\n" +
                    "</html>\n";
        }
        /// <summary>
        /// The script sits after the div at the end of the body, so ShowText exists when GetImage
        /// runs at once. The posted img tag has the same shape as the workbench error page's
        /// snapshots.
        /// </summary>
        private static string AddJavaScript()
        {
            var htmlStringBuilder = new StringBuilder();
            htmlStringBuilder.Append(@"<script type='text/javascript'>
  function GetImage() {
    html2canvas(document.getElementById('ShowText')).then(
      function (canvas) {
          CefSharp.PostMessage(`<img src=""${canvas.toDataURL()}"">`);
      })
  }
  GetImage();
</script>
");
            return htmlStringBuilder.ToString();
        }
    }
}
