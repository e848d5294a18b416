/*
 * Builds a plain-text ContentResult from an empty-response data object, using its HttpStatusCode
 * value and its CustomMessage text.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Microsoft.AspNetCore.Mvc;

namespace Selmerel.ApiFramework;

public class HttpEmptyResponseContentBuilder
{
    public ContentResult WriteResponse(IDataObject response)
    {
        var result = new ContentResult();

        // A null object yields a ContentResult with nothing set.
        if (response != null)
        {
            result.ContentType = "application/text";
            result.StatusCode = (int) HttpResponseContentBuilder.GetStatusCode(response);
            result.Content = GetContent(response);
        }

        return result;
    }

    private static string GetContent(IDataObject response)
    {
        var content = (string)response.GetValue("CustomMessage");

        // A null CustomMessage falls back to the localized valid-input prompt.
        return content ?? Localizable.Messages.ProvideValidInput.Text;
    }
}
