/*
 * Turns a response body into display text, choosing XML or JSON layout from the response content
 * type.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    internal class RestResponseContentText
    {
        private string _content;
        private RestFormatType _format;

        public RestResponseContentText(string content, string outputContentType)
        {
            _content = content;
            // Only the exact string "text/xml;charset=utf-8" selects Xml; any other value,
            // including null or plain "text/xml", selects Json.
            _format = outputContentType == "text/xml;charset=utf-8" ? RestFormatType.Xml : RestFormatType.Json;
        }

        public string GenerateText()
        {
            return LayoutTextBuilder.GenerateText(_format, false, _content);
        }
    }
}
