/*
 * Fetches a rendered plot as HTML from the connected server's endpoint, or builds a local error
 * page when the status is not OK. GetHtml creates an authenticated RestSharp client for the
 * current server, builds a GET request from the endpoint's path and parameters, executes it and
 * passes the response to GetContent. The error page is assembled like the workbench error page:
 * styles, a summary block with a status-specific icon, a hidden details block with the message,
 * and a script that opens the details. FullPath is computed once at construction from the current
 * server URI and the endpoint path; request building does not use it.
 */
using Selmerel.Transfer.Server;
using Selmerel.TransferFlowUI.Visualization_Dashboard.Analytics_Workbench.Htmls;
using Selmerel.Localization;
using RestSharp;
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Media.Imaging;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.WindowsControls;
using RestSharp.Authenticators;
using RestResponse = RestSharp.RestResponse;

namespace Selmerel.QueryEditor
{
    public class PlotInvoker
    {
        /// <summary>
        /// The endpoint whose URL path and parameter list shape every request.
        /// </summary>
        public Endpoint Graph { get; }
        /// <summary>
        /// If JaldaLinContext.Client.Servers is null, the ?. yields null and the concatenation
        /// leaves only the endpoint path.
        /// </summary>
        public string FullPath { get; private set; }

        /// <summary>
        /// GetFullPath reads the global JaldaLinContext here, so FullPath reflects the server
        /// current at construction and is not updated if the server changes later.
        /// </summary>
        public PlotInvoker(Endpoint graph)
        {
            Graph = graph;
            FullPath = GetFullPath();
        }
        /// <summary>
        /// Static, independent of any endpoint; it returns the HTML from
        /// AnalyticsWorkbenchRenderingHtml.GetRenderingHtml.
        /// </summary>
        public static string ShowRendering()
        {
            AnalyticsWorkbenchRenderingHtml analyticsWorkbenchRenderingHtml = new();
            return analyticsWorkbenchRenderingHtml.GetRenderingHtml();
        }
        /// <summary>
        /// Runs synchronously. GetPlotClient throws before any request if no server is connected,
        /// and the response of the GET goes to GetContent whatever its status.
        /// </summary>
        public string GetHtml(string paramValue)
        {
            var restClient = GetPlotClient();
            var request = BuildRequest(paramValue);
            var response = restClient.ExecuteGet(request);

            return GetContent(response);
        }

        private string GetContent(RestResponse response)
        {
            // Only exactly 200 passes through. Any other status, including other 2xx codes such as
            // 204, becomes an error page.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return ErrorHtml(response.StatusCode, GetMessage(response));
            }

            return response.Content;
        }

        /// <summary>
        /// Prefers the response body as the error message. When the body is null or whitespace, the
        /// ErrorException message is used instead, and the result is null if neither is present.
        /// </summary>
        private string GetMessage(RestResponse response)
        {
            if (!string.IsNullOrWhiteSpace(response.Content))
            {
                return response.Content;
            }

            return response.ErrorException?.Message;
        }

        /// <summary>
        /// Only the AbsolutePath of the endpoint's full URL becomes the resource, so the host
        /// always comes from the client's base URI. An endpoint path such as /plot is therefore
        /// sent to the current server's /plot.
        /// </summary>
        private RestRequest BuildRequest(string paramValue)
        {
            var uri = new Uri(Graph.GetFullUrl(""));
            var request = new RestRequest(uri.AbsolutePath);

            AddParams(request, Graph, paramValue);

            return request;
        }

        /// <summary>
        /// Every Path-located parameter receives the same paramValue under its own name, and only
        /// when paramValue is not blank; its return skips the Hide check. A parameter named Hide
        /// adds an HTTP header Hide: true. All other parameters add nothing.
        /// </summary>
        private void AddParams(RestRequest request, Endpoint graph, string paramValue)
        {
            graph.Parameters.ForEach(parameter =>
                {
                    if (parameter.ParameterType == RestParameterLocationType.Path 
                        && !string.IsNullOrWhiteSpace(paramValue))
                    {
                        request.AddParameter(parameter.Name, paramValue);
                        return;
                    }

                    if (parameter.Name == "Hide")
                    {
                        request.AddParameter("Hide", true, ParameterType.HttpHeader);
                    }
                }
                );
        }

        private string GetFullPath()
        {
            var uri = new Uri(Graph.GetFullUrl(""));
            return JaldaLinContext.Client.Servers?.CurrentServerUri + uri.AbsolutePath;
        }

        /// <summary>
        /// A new client is made per call, so the bearer token is read from
        /// JaldaLinContext.AuthToken each time. Responses may be gzip- or deflate-compressed and
        /// are decompressed automatically.
        /// </summary>
        private static RestClient GetPlotClient()
        {
            if (string.IsNullOrWhiteSpace(JaldaLinContext.Client.Servers.CurrentServerUri))
            {
                throw new Exception(Localizable.Strings.ServerNotConnected);
            }

            var client = new RestClient(new RestClientOptions(JaldaLinContext.Client.Servers.CurrentServerUri) { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate })
            {
                Authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator2(JaldaLinContext.AuthToken, "Bearer"),
            };

            return client;
        }


        /// <summary>
        /// Static lock shared by all PlotInvoker instances. It is separate from the lock in
        /// AnalyticsWorkbenchErrorHtml.
        /// </summary>
        private static readonly object ImageLock = new object();

        private string ErrorHtml(HttpStatusCode code, string message)
        {
            var htmlStringBuilder = new StringBuilder();
            htmlStringBuilder.Append(AddInitialCode(code, message));

            return htmlStringBuilder.ToString();
        }

        /// <summary>
        /// The script comes last so ShowDetails and ShowError exist when it is parsed. This page
        /// loads no html2canvas and posts nothing to the host, and its only script function opens
        /// the details view.
        /// </summary>
        private string AddInitialCode(HttpStatusCode code, string message)
        {
            lock (ImageLock)
            {
                return
                    "<!DOCTYPE html>\n" +
                            "<html lang='en'>\n" +
                            "<head>\n" +
                            "<meta charset='utf - 8'>\n" +
                            "<meta name='viewport' content='width = device - width, initial - scale = 1'>\n" +
                            "<link rel='stylesheet' href='https://maxcdn.bootstrapcdn.com/bootstrap/4.5.2/css/bootstrap.min.css'>\n" +
                            "<script src='https://ajax.googleapis.com/ajax/libs/jquery/3.5.1/jquery.min.js'></script>\n" +
                            "</head>\n"
                            + AddStyles() +
                            "<body>\n"

                            + AddErrorUI(code)
                            + AddErrorMessageDetails(message)
                            + AddJavaScript() +
                            "</body>\n" +
                            "</html>\n";
            }
        }
        /// <summary>
        /// 404, 400 and 401 have their own icons; every other status, 500 included, uses Error500.
        /// The heading is the enum name, for example "NotFound" for 404. A status with no defined
        /// name, such as 0, prints as its number "0".
        /// </summary>
        public string AddErrorUI(HttpStatusCode code)
        {
            System.Windows.Media.ImageSource imgErrorSource;

            switch (code)
            {
                case HttpStatusCode.NotFound:
                    imgErrorSource = IconManager.GetImage("Error404");
                    break;
                case HttpStatusCode.BadRequest:
                    imgErrorSource = IconManager.GetImage("Error400");
                    break;
                case HttpStatusCode.Unauthorized:
                    imgErrorSource = IconManager.GetImage("Error401");
                    break;
                case HttpStatusCode.InternalServerError:
                    imgErrorSource = IconManager.GetImage("Error500");
                    break;
                default:
                    imgErrorSource = IconManager.GetImage("Error500");
                    break;
            }

            var htmlStringBuilder = new StringBuilder();
            htmlStringBuilder
                .Append("<div id=\"ShowError\" class=\"error-container\">\n" +
                        "<div class=\"error-img\">\n" +
                        "<img src='data:image/png;base64," + ImageToBase64String(imgErrorSource) + "'  alt=\"\" >\n" +
                        "</div>\n" +
                        "<h3>"
                        + code.ToString() +
                        "</h3>\n" +
                        "<p>We are sorry, but the page you requested was not found</p>\n" +
                        "<div class=\"error-details\">\n" +
                        "<a onclick='ViewDetails()' >View Details</a>\n" +
                        "</div>\n" +
                        "</div>\n");

            return htmlStringBuilder.ToString();
        }
        /// <summary>
        /// The message is HTML-encoded and followed by " .". The block stays hidden by
        /// .error-details-wrapper until ViewDetails shows it.
        /// </summary>
        public string AddErrorMessageDetails(string message)
        {
            var imgErrorSource = IconManager.GetImage("DashboardError");
            var htmlStringBuilder = new StringBuilder();
            htmlStringBuilder.Append(
                "<div id=\"ShowDetails\" class=\"container-fluid error-details-wrapper\">\n" +
                "<div class=\"row\">\n" +
                "<div class=\"col-4 error-details-left\">\n" +
                "<div class=\"error-img\"> <img src='data:image/png;base64," + ImageToBase64String(imgErrorSource) + "'  alt=\"\" ></div>\n" +
                "<h2>Oops!</h2>\n" +
                "<h4>We are sorry, the requested operation couldn't be performed.</h4>\n" +
                "</div>\n" +
                "<div class=\"col-8 error-details-right\">\n" +
                "<div class=\"error-details\">\n" +
                "<h3>Stacktrace:</h3>\n" +
                "<p> "
                + WebUtility.HtmlEncode(message) +
                " .</p>\n" +
                "</div>\n" +
                "</div>\n" +
                "</div>\n" +
                "</div>\n"
                );
            return htmlStringBuilder.ToString();
        }
        /// <summary>
        /// ViewDetails shows the details block and hides the summary.
        /// </summary>
        public string AddJavaScript()
        {
            var htmlStringBuilder = new StringBuilder();
            htmlStringBuilder.Append(
                "<script type='text/javascript'>\n" +
                "function ViewDetails()\n" +
                "{\n" +
                "document.getElementById(\"ShowDetails\").style.display = \"block\";\n" +
                "document.getElementById(\"ShowError\").style.display = \"none\";\n" +
                "}\n" +
                "</script>\n"
                );
            return htmlStringBuilder.ToString();
        }
        /// <summary>
        /// Same PNG/base64 encoding as in AnalyticsWorkbenchErrorHtml: a non-BitmapSource or null
        /// icon throws InvalidOperationException.
        /// </summary>
        public static string ImageToBase64String(System.Windows.Media.ImageSource img)
        {

            if (img is System.Windows.Media.Imaging.BitmapSource bitmapSource)
            {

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
        /// <summary>
        /// The details view starts hidden, with a blue col-4 column whose 33.33% :before band
        /// matches its width for full height. Detail font sizes scale with viewport width: at 600px
        /// wide the h2 is 3vw = 18px, the h4 is 2vw = 12px and the paragraph is 1.8vw = 10.8px. At
        /// or below 320px wide, the summary's padding, icon and fonts shrink.
        /// </summary>
        public string AddStyles()
        {
            var htmlStringBuilder = new StringBuilder();

            htmlStringBuilder.Append(
                "<style>\n" +
                ".error-container {\n" +
                "text-align: center;\n" +
                "padding: 20px;\n" +
                "}\n" +
                ".error-container .error-img img {\n" +
                "max-width: 100%;\n" +
                "}\n" +
                ".error-container h3 {\n" +
                "font-family: system-ui;\n" +
                "font-size: 18px;\n" +
                "margin-bottom: 8px;\n" +
                "color: #9ba8b4;\n" +
                "}\n" +
                ".error-container p {\n" +
                "color: #9ba8b4;\n" +
                "font-family: sans-serif;\n" +
                "font-size: 15px;\n" +
                "margin-top: 0;\n" +
                "}\n" +
                ".error-container .error-details a {\n" +
                "color: #065eb0;\n" +
                "font-size: 12px;\n" +
                "text-decoration: none;\n" +
                "font-family: system-ui;\n" +
                "font-weight: 700;\n" +
                "}\n" +
                ".error-details-left {\n" +
                "background-color: #1190e1;\n" +
                "align-self: center;\n" +
                "text-align: center;\n" +
                "}\n" +
                ".error-details-wrapper .row {\n" +
                "height: 100vh;\n" +
                "}\n" +
                ".error-details-right {\n" +
                "align-self: center;\n" +
                "}\n" +
                ".error-details-wrapper {\n" +
                "position: relative;\n" +
                "display:none;\n" +
                "}\n" +
                ".error-details-wrapper:before {\n" +
                "content: \"\";\n" +
                "position: absolute;\n" +
                "width: 33.33%;\n" +
                "left: 0;\n" +
                "top: 0;\n" +
                "height: 100%;\n" +
                "background-color: #1190e1;\n" +
                "}\n" +
                ".error-details-left h2 {\n" +
                "color: #fff;\n" +
                "font-size: 3vw;\n" +
                "font-weight: 800;\n" +
                "}\n" +
                ".error-details-left h4 {\n" +
                "color: #fff;\n" +
                "font-size: 2vw;\n" +
                "}\n" +
                ".error-details-left .error-img img {\n" +
                "max-width: 100%;\n" +
                "}\n" +
                ".error-details-right .error-details {\n" +
                "padding: 0 2vw;\n" +
                "}\n" +
                ".error-details-right .error-details h3 {\n" +
                "font-size: 2vw;\n" +
                "}\n" +
                ".error-details-right .error-details p {\n" +
                "font-size: 1.8vw;\n" +
                "}\n" +
                "@media(max-width: 320px) {\n" +
                ".error-container {\n" +
                "padding: 10px;\n" +
                "}\n" +
                ".error-container .error-img img {\n" +
                "max-width: 80px;\n" +
                "}\n" +
                ".error-container h3 {\n" +
                "font-size: 15px;\n" +
                "}\n" +
                ".error-container p {\n" +
                "font-size: 12px;\n" +
                "}\n" +
                ".error-container .error-details a {\n" +
                "font-size: 11px;\n" +
                "}\n" +
                "}\n" +
                "</style>\n"
                );

            return htmlStringBuilder.ToString();
        }
    }
}
