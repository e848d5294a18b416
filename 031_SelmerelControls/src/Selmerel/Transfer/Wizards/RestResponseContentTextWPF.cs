using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards;

internal class RestResponseContentTextWPF
{
    public RestResponseContentTextWPF(string content, string? outputContentType)
    {
        _content = content;
        // Only this exact content-type string selects XML. Any other value, including null or
        // different casing or spacing, is treated as JSON.
        _format = outputContentType == "text/xml;charset=utf-8" ? RestFormatType.Xml : RestFormatType.Json;
    }

    private string _content;
    private readonly RestFormatType _format;

    public string GenerateText()
    {
        // false marks this text as a request-side sample for the editor form, even though the
        // class wraps response content.
        return LayoutTextBuilderWPF.GenerateText(_format, false, _content);
    }
}
