using Selmerel.Transfer;
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer;

/// <summary>
/// Request for the HTML and Markdown to text converter.
/// </summary>
public class DefaultHTMLToTextRequest : ModelConverterRequestBase
{
    [JsonProperty("converter_type")]
    public override string ConverterType => HTMLMDToTextModels.HtmlMdToText.ToString();
}
