using System.Net;
using System.Text;

namespace JaldaLin;

/// <summary>
/// Builds the HTML shown in the About page's web view: the long app name and the full version
/// line, HTML-encoded.
/// </summary>
public static class AboutBuilder
{
    public static string GetAboutHtml()
    {
        var sb = new StringBuilder();
        sb.Append("<html><body>");
        sb.Append("<h3>").Append(WebUtility.HtmlEncode(AppInfo.AppNameLong)).Append("</h3>");
        sb.Append("<p>").Append(WebUtility.HtmlEncode(AppInfo.GetAppVersionString())).Append("</p>");
        sb.Append("</body></html>");
        return sb.ToString();
    }
}
