using System.Net;

namespace Selmerel.Visualization;

/// <summary>
/// Reuses base members with matching signatures for pre-analytics output rather than adding new
/// ones.
/// </summary>
public class HTMLPreAnalyticsTestingRenderer : HTMLModelInfoRenderer
{
    // As overriden class has the same inputs this function now acts as an custom model info rendering for other inputs
    public override string InitializeSetColumnFields(string type)
    {
        // Renders the type as an h1 heading instead of setting column fields.
        return "      <h1 style=\"text-align: left; font-family: sans-serif; font-size: 18px; color: #333333\"><b>" + WebUtility.HtmlEncode(type) + "</b></h1>\n";
    }
    public override string AddTextualInformationPA(string text)
    {
        return "      <p style=\"text-align: left; font-family: calibri; font-size: 13px; color: #333333\">" + WebUtility.HtmlEncode(text) + "</p>\n";
    }
}
