/*
 * Writes a ContentResult from the ResponseInfo object referenced by a data object, reading its
 * status code, content type and content. Response headers from the whole object are always applied
 * to the request. Without a ResponseInfo the result keeps no status, type or body, but the headers
 * are still added.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Microsoft.AspNetCore.Mvc;
using System.Net;

namespace Selmerel.ApiFramework;

public class HttpResponseContentBuilder
{
    protected readonly EndpointRequest Context;

    public HttpResponseContentBuilder(EndpointRequest context)
    {
        Context = context;
    }

    private static IDataObject GetResponseInfo(IDataObject output)
    {
        var responseInfoIndex = output.Meta.GetReferencedIndex("ResponseInfo");

        // A negative index means the metadata has no ResponseInfo reference; both that case and a
        // null reference give null.
        if (responseInfoIndex < 0 || output.IsReferencedNull(responseInfoIndex))
        {
            return null;
        }

        return output.GetReferenced(responseInfoIndex);
    }

    internal static HttpStatusCode GetStatusCode(IDataObject responseInfo)
    {
        var statusCodeValue = responseInfo.GetValue("HttpStatusCode");

        // Enum values pass through, and other values are parsed from their text. An int 404 or the
        // string "404" both give NotFound, while the text "NotFound" fails the parse and, like
        // null, falls back to OK.
        switch (statusCodeValue)
        {
            case HttpStatusCode statusCode:
                return statusCode;

            // For combineOutput from HttpMethod step
            case not null when int.TryParse(statusCodeValue.ToString(), out var value):
                // The parsed integer is cast as is, so "418" gives 418 whether or not the enum
                // names it.
                return (HttpStatusCode)value;

            default:
                return HttpStatusCode.OK;
        }
    }

    private static string GetContentType(IDataObject responseInfo)
    {
        var contentType = (string)responseInfo.GetValue("ContentType");

        // Null, empty or whitespace content types fall back to JSON.
        if (!string.IsNullOrWhiteSpace(contentType))
        {
            return contentType;
        }

        return "application/json";
    }

    private static string GetContent(IDataObject responseInfo)
    {
        return (string)responseInfo.GetValue("Content");
    }

    private void AddResponseHeaders(IDataObject response)
    {
        var helper = new ManageResponseHeaders(response);

        helper.BuildeHeaders(Context);
    }

    public ContentResult WriteResponse(IDataObject response)
    {
        var result = new ContentResult();

        IDataObject responseInfo = GetResponseInfo(response);

        if (responseInfo != null)
        {
            result.StatusCode = (int) GetStatusCode(responseInfo);
            result.ContentType = GetContentType(responseInfo);
            result.Content = GetContent(responseInfo);
        }

        AddResponseHeaders(response);

        return result;
    }
}
