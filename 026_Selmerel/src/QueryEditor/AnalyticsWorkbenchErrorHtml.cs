/*
 * Builds a self-contained HTML error page with a summary view and a hidden details view that holds
 * the message and extra info. The page is meant for an embedded browser that exposes
 * CefSharp.PostMessage. GetErrorHtml joins the head, the styles from AddStyles, the summary block
 * from AddErrorUi, the details block from AddErrorMessageDetails and the script from AddJavaScript
 * into one string, under a static lock. Icons come from IconManager and are inlined by
 * ImageToBase64String as base64 PNG data URIs, so the page needs no image files beside it. The
 * script switches between the two views, posts a canvas snapshot of the visible view to the host,
 * and posts the error text to the host when the user copies it.
 */
using System;
using System.Net;
using System.Text;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Implements IErrorHtml, the interface the centered-text error pages also implement. The two
    /// strings captured at construction are the only per-instance input.
    /// </summary>
    public class AnalyticsWorkbenchErrorHtml : IErrorHtml
    {
        /// <summary>
        /// message becomes the first visible text of the stack-trace paragraph and moreInfo its
        /// collapsible remainder. A null moreInfo removes the whole details block (see
        /// AddErrorMessageDetails).
        /// </summary>
        public AnalyticsWorkbenchErrorHtml(string message, string moreInfo)
        {
            Message = message;
            MoreInfo = moreInfo;
        }

        private string Message { get; }
        private string MoreInfo { get; }

        /// <summary>
        /// Keys passed to IconManager.GetImage: ModelError gives the summary icon, and
        /// DashboardError and Back give the details icon and the back link.
        /// </summary>
        private const string ModelError = "ADA-ModelError";

        private const string DashboardError = "DashboardError";
        private const string Back = "back";
        /// <summary>
        /// Static, so one lock is shared by every instance of this class, not only by one page.
        /// </summary>
        private static readonly object ImageLock = new object();

        public  string GetErrorHtml()
        {
            // The whole assembly runs inside the lock, including the IconManager lookups and the
            // PNG encoding. Concurrent callers on any instance therefore build their pages one at
            // a time.
            lock (ImageLock)
            {
                // The order matters. Styles sit in the head, and the script is appended after both
                // view blocks so that the elements ShowError and ShowDetails already exist when
                // the script's top-level GetImage() call runs.
                return
                    "<!DOCTYPE html>\n" +
                    "<html lang='en'>\n" +
                    "   <head>\n" +
                    "       <meta charset='utf - 8'>\n" +
                    "       <meta name='viewport' content='width = device - width, initial - scale = 1'>\n" +
                    "       <link rel='stylesheet' href='https://maxcdn.bootstrapcdn.com/bootstrap/4.5.2/css/bootstrap.min.css'>\n" +
                    "       <script src='https://ajax.googleapis.com/ajax/libs/jquery/3.5.1/jquery.min.js'></script>\n" +
                    "       <script src='https://cdn.jsdelivr.net/npm/html2canvas@1.0.0-rc.5/dist/html2canvas.min.js'></script>\n" +
                    "   </head>\n"
                    + AddStyles() +
                    "   <body>\n"

                    + AddErrorUi()
                    + AddErrorMessageDetails(Message, MoreInfo)
                    + AddJavaScript() +
                    "   </body>\n" +
                    "</html>\n";
            }
        }

        /// <summary>
        /// Summary view with id ShowError. Its class error-container is a fixed, full-size flex
        /// box, so this is the view visible on load. Its View Details link calls ViewDetails in the
        /// generated script.
        /// </summary>
        private string AddErrorUi()
        {
            // ImageToBase64String throws InvalidOperationException if the looked-up icon is not a
            // BitmapSource.
            var imgErrorSource = IconManager.GetImage(ModelError);
            var htmlStringBuilder = new StringBuilder();
            htmlStringBuilder
                .Append("<div id=\"ShowError\" class=\"error-container\">\n" +
                        "  <div class=\"error-img\">\n" +
                        "      <img src='data:image/png;base64," +ImageToBase64String(imgErrorSource) + "'  alt=\"\" >\n" +
                        "  </div>\n" +
                        "  <h3>Oops!</h3>\n" +
                        "  <p>We are sorry, the requested operation couldn't be performed.</p>\n" +
                        "  <div class=\"error-details\">\n" +
                        "      <a onclick='ViewDetails()' >View Details</a>\n" +
                        "  </div>\n" +
                        "</div>\n");

            return htmlStringBuilder.ToString();
        }

        /// <summary>
        /// Details view with id ShowDetails, hidden at first by the display:none rule on
        /// .error-details-wrapper. The back link calls ViewErrorPage, the copy link calls
        /// CopyErrorStacktrace, and Read more calls ReadMoreReadLess.
        /// </summary>
        string AddErrorMessageDetails(string message, string moreInfo)
        {
            // Only null is checked, so an empty moreInfo still produces the block. The null return
            // is treated as an empty string by the concatenation in GetErrorHtml, which then emits
            // no details markup.
            if (moreInfo == null)
                return null;
            var errSource = IconManager.GetImage(DashboardError);
            var backSource = IconManager.GetImage(Back);
            var copyImage =IconManager.GetImage(Localizable.Images.Copy16_Image);
            var htmlStringBuilder = new StringBuilder();
            // Both strings are HTML-encoded, so text such as "<b>" shows literally instead of
            // becoming markup. The message forms the first text node of #StackTrace, which
            // CopyErrorStacktrace reads with contents().get(0). moreInfo sits in the #more span,
            // which CSS keeps hidden until ReadMoreReadLess reveals it.
            htmlStringBuilder.Append(
                "<div id=\"ShowDetails\" class=\"container-fluid error-details-wrapper\">\n" +
                "  <a onclick='ViewErrorPage()' class=\"back-to-error\"><img src='data:image/png;base64," + ImageToBase64String(backSource) + "' alt=\"Back\"></a>\n" +
                "  <a  title=\"Copy to Clipboard\" onclick='CopyErrorStacktrace()' class=\"copy-error-stack-trace\"><img src='data:image/png;base64," + ImageToBase64String(copyImage) + "' alt=\"Back\"></a>\n" +
                "  <div class=\"row\">\n" +
                "      <div class=\"col-4 error-details-left\">\n" +
                "          <div class=\"error-img\"> <img src='data:image/png;base64," + ImageToBase64String(errSource) + "'  alt=\"\" ></div>\n" +
                "          <h2>Oops!</h2>\n" +
                "          <h4>We are sorry, the requested operation couldn't be performed.</h4>\n" +
                "      </div>\n" +
                "      <div class=\"col-8 error-details-right\">\n" +
                "          <div class=\"error-details\">\n" +
                "              <h3>Stacktrace:</h3>\n" +
                 "               <div class = \"stacktrace-message\">" +
                "               <p id=\"StackTrace\" > " +
                WebUtility.HtmlEncode(message) +"\n" +
                "<span id=\"dots\">...</span>\n<span id=\"more\">"+WebUtility.HtmlEncode(moreInfo)+"</span></p>\n" +
                 "               </div>" +
                "              <a onclick = \"ReadMoreReadLess()\" id = \"ReadMore\"> Read more </a>" +
                "          </div>\n" +
                "      </div>\n" +
                "  </div>\n" +
                "</div>\n"
                );
            return htmlStringBuilder.ToString();
        }
        /// <summary>
        /// Returns the page's script as one literal block. Element ids in the script must match
        /// those written by AddErrorUi and AddErrorMessageDetails.
        /// </summary>
        private string AddJavaScript()
        {
            var htmlStringBuilder = new StringBuilder();
            // ViewDetails and ViewErrorPage swap the inline display of the two views and call
            // GetImage so the host gets a new snapshot. CopyErrorStacktrace posts a fixed prefix
            // followed by the message text and the #more text. Snapshots are instead posted as an
            // img tag, so the two message types differ in shape. GetImage captures the details
            // view when it is shown, first expanding the collapsed text through ReadMoreReadLess;
            // otherwise it captures the summary view. On load the inline styles are still empty,
            // so the first call captures the summary view. html2canvas renders the div, and
            // canvas.toDataURL gives the PNG data URL that is posted.
            htmlStringBuilder.Append(@"<script type='text/javascript'>
  function ViewDetails()
  {
    document.getElementById(""ShowDetails"").style.display = ""block"";
    document.getElementById(""ShowError"").style.display = ""none"";
    GetImage(); 
  }
  function ViewErrorPage()
  {
    document.getElementById(""ShowDetails"").style.display = ""none"";
    document.getElementById(""ShowError"").style.display = ""flex"";
    GetImage();
  }
  function CopyErrorStacktrace()
  {
    var ErrorMessage = $(""#StackTrace"").contents().get(0).nodeValue;
    var ErrorInfo = document.getElementById(""more"").textContent;
    var ErrorStackTrace = ""LorlaviaCopy"".concat(ErrorMessage.concat(ErrorInfo));
    CefSharp.PostMessage(ErrorStackTrace);
  }
  function ReadMoreReadLess()
  {
    var dots = document.getElementById(""dots"");
    var moreText = document.getElementById(""more"");
    var btnText = document.getElementById(""myBtn"");
    if (dots.style.display === ""none"")
    {
      dots.style.display = ""inline"";
      ReadMore.innerHTML = ""Read more"";
      moreText.style.display = ""none"";
    }
    else
    {
      dots.style.display = ""none"";
      ReadMore.innerHTML = ""Read less"";
      moreText.style.display = ""inline"";
    }
  }
  function GetImage() {
    let ShowDetailsDiv = document.getElementById('ShowDetails'); 
    let ShowErrorDiv = document.getElementById('ShowError'); 
    let divToShowImage = null; 
    if(ShowErrorDiv.style.display == ""none"" && ShowDetailsDiv.style.display === ""block"")
    {
     if(dots.style.display = ""none"")
    {
     ReadMoreReadLess();
    }
     divToShowImage = ShowDetailsDiv;
    } 
    else { 
     divToShowImage = ShowErrorDiv
    } 
    html2canvas(divToShowImage).then(
      function (canvas) {
          CefSharp.PostMessage(`<img src=""${canvas.toDataURL()}"">`);
      })
  }
  GetImage();
</script>
");
            return htmlStringBuilder.ToString();
        }

        /// <summary>
        /// The summary view fills the viewport as a centered flex column. The details view uses a
        /// Bootstrap row of 100vh split col-4/col-8, and its :before band of 33.33% matches the
        /// col-4 width so the grey left column runs full height. Several media queries can match at
        /// once, and the later one wins for equal selectors. At 280×240, for example, the first and
        /// third queries match: the third sets the left h2 to 15px and the summary icon's max-width
        /// to 80px, while the first query's 25px max-height on the left icon still applies.
        /// </summary>
        private string AddStyles()
        {
            var htmlStringBuilder = new StringBuilder();

            htmlStringBuilder.Append(@"<style>
 p,o{
margin: 0;
padding: 0;
}.error-container {
  background-color:white;
  font-family:system-ui;
  font-size:14px;
  height: 100%;
  width: 100%;
  position: fixed;
  display:flex;
  justify-content:flex-start;
  flex-direction: column;
  justify-content: center;
  align-items: center;
}
.error-container .error-img img {
  max-width: 100%;
  max-height: 100%;
}
.error-container h3 {
  font-family: system-ui;
  font-size: 18px;
  margin-bottom: 8px;
  color: #9ba8b4;
}
.error-container p {
  text-align: center;
  color: #9ba8b4;
  font-family: sans-serif;
  font-size: 15px;
  margin-top: 0;
}
.error-container .error-details a {
  color: #065eb0;
  font-size: 12px;
  text-decoration: none;
  font-family: system-ui;
  font-weight: 700;
  cursor: pointer;
}
.error-details-left {
  background-color: #e8e8e8;
  color: black;
  align-self: center;
  text-align: center;
}
.error-details-wrapper .row {
  height: 100vh;
}
.error-details-right {
  align-self: center;
}
.error-details-wrapper {
  position: relative;
  display:none;
}
.error-details-wrapper:before {
  content: """";
  position: absolute;
  width: 33.33%;
  left: 0;
  top: 0;
  height: 100%;
  background-color: #e8e8e8;
}
.error-details-left h2 {
  color: #494849;
  font-size: 20px;
  font-weight: 800;
}
.error-details-left h4 {
  color: #494849;
  font-size: 12px;
}
.error-details-left .error-img img {
  max-width: 100%;
}
.error-details-right .error-details {
  padding: 0 2vw;
}
.error-details-right .error-details h3 {
  font-size: 12px;
}
.error-details-right .error-details p {
font-size: 12px;
}
.error-details-right .error-details .stacktrace-message {
inline-size: 90%;
overflow-wrap: break-word;
}
#ShowDetails a.back-to-error {
  position: absolute;
  top: 10px;
  left: 10px;
  cursor: pointer;
}
#ShowDetails a.copy-error-stack-trace {
  position: absolute;
  top: 10px;
  left: 30px;
  cursor: pointer;
}

@media(max-height: 300px) and (max-width: 310px) {
.error-container .error-img img {
 max-width: 40px;
}
.error-container h3 {
 font-size: 15px;
 font-weight: 700;
}
.error-container p {
 font-size: 12px;
}
.error-container .error-details a {
 font-size: 11px;
}
.error-details-left h2 {
 font-size: 7px;
}
.error-details-left h4 {
 font-size: 7px;
}
.error-details-left .error-img img {
 max-height: 25px;
}
.error-details-right .error-details p {
font-size: 8px;
}
}

@media(min-height: 250px) and (max-width: 300px) {
.error-container .error-img img {
 max-width: 40px;
}
.error-container h3 {
 font-size: 15px;
 font-weight: 700;
}
.error-container p {
 font-size: 14px;
}
.error-container .error-details a {
 font-size: 11px;
}
.error-details-left h2 {
 font-size: 15px;
}
.error-details-left h4 {
 font-size: 10px;
}
.error-details-left .error-img img {
  max-width: 100%;
}
.error-details-right .error-details p {
font-size: 10px;
}
}
@media(max-height: 300px) and (min-width: 260px) and (max-width: 300px) {
.error-container .error-img img {
 max-width: 80px;
}
.error-container h3 {
 font-size: 18px;
 font-weight: 700;
}
.error-container p {
 font-size: 15px;
}
.error-container .error-details a {
 font-size: 12px;
}
.error-details-left h2 {
 font-size: 15px;
}
.error-details-left h4 {
 font-size: 10px;
}
.error-details-left .error-img img {
  max-width: 100%;
}
.error-details-right .error-details p {
font-size: 10px;
}
}
@media(max-height: 250px) and (min-width: 320px) and (max-width: 450px){
.error-container .error-img img {
 max-width: 80px;
}
.error-container h3 {
 font-size: 15px;
 font-weight: 700;
}
.error-container p {
 font-size: 14px;
}
.error-container .error-details a {
 font-size: 11px;
}
.error-details-left h2 {
 font-size: 8px;
}
.error-details-left h4 {
 font-size: 9px;
}
.error-details-left .error-img img {
 max-height: 50px;
}
.error-details-right .error-details p {
font-size: 9px;
}
}
@media(max-height: 250px) and (min-width: 450px) and (max-width: 600px){
.error-container .error-img img {
 max-width: 80px;
}
.error-container h3 {
 font-size: 18px;
 font-weight: 700;
}
.error-container p {
 font-size: 14px;
}
.error-container .error-details a {
 font-size: 11px;
}
.error-details-left h2 {
 font-size: 15px;
}
.error-details-left h4 {
 font-size: 10px;
}
.error-details-left .error-img img {
 max-height: 40px;
}
.error-details-right .error-details p {
font-size: 10px;
}
}
@media(max-height: 250px) and (min-width: 600px){
.error-container .error-img img {
 max-width: 80px;
}
.error-container h3 {
 font-size: 15px;
 font-weight: 700;
}
.error-container p {
 font-size: 14px;
}
.error-container .error-details a {
 font-size: 11px;
}
.error-details-left h2 {
 font-size: 10px;
}
.error-details-left h4 {
 font-size: 12px;
}
.error-details-left .error-img img {
 max-height: 40px
}
.error-details-right .error-details p {
font-size: 12px;
}
}
#more {display: none;}
#ReadMore {
  color: #065eb0;
  font-size: 10px;
  text-decoration: none;
  font-family: system-ui;
  cursor: pointer;
}
</style>
");
            return htmlStringBuilder.ToString();
        }

        /// <summary>
        /// Encodes a BitmapSource as a single-frame PNG in memory and returns it as base64 for a
        /// data:image/png URI. Any other source, including null, fails the pattern match and throws
        /// InvalidOperationException.
        /// </summary>
        public static string ImageToBase64String(System.Windows.Media.ImageSource img)
        {

            if (img is System.Windows.Media.Imaging.BitmapSource bitmapSource)
            {
                // The stream is disposed at the end of the block, after ToArray has copied out its
                // bytes.
                using var ms = new System.IO.MemoryStream();
                var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmapSource));
                encoder.Save(ms);
                return Convert.ToBase64String(ms.ToArray());
            }
            else
            {
                throw new System.InvalidOperationException("The image source must be a BitmapSource.");
            }
        }
    }
}
