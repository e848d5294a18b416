using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards;

internal class RestResponseContentTextWPF
{
    public RestResponseContentTextWPF(string content, string? outputContentType)
    {
        _content = content;
        // XML media types (any casing, spacing or parameters) select XML. Any other value,
        // including null, is treated as JSON.
        _format = ApiContentTypeChecker.GetRestFormatType(outputContentType) == RestFormatType.Xml ? RestFormatType.Xml : RestFormatType.Json;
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
