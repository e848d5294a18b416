/*
 * Turns an EndpointResponse into an MVC ContentResult. It checks the response in a fixed order and
 * hands any data to one of two body builders; only the last branch passes the request on.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Microsoft.AspNetCore.Mvc;
using System.Net;

namespace Selmerel.ApiFramework;

public class ActionResultBuilder
{
    public ContentResult Build(EndpointRequest request, EndpointResponse response)
    {
        // Error info wins even when StatusCode is OK, and its details go out as plain text with
        // the response's status.
        if (response.ErrorInfo != null)
        {
            return GetContentResult(response.ErrorInfo.GetErrorInfoDetails(), response.StatusCode);
        }
        
        // Any other non-OK status returns only the code, with no body or content type.
        if (response.StatusCode != HttpStatusCode.OK)
        {
            return new ContentResult
            {
                StatusCode = (int)response.StatusCode
            };
        }
        
        // An OK response with no data becomes a 404 carrying the localized prompt for valid input.
        if (response.Data == null)
        {
            return GetContentResult(Localizable.Messages.ProvideValidInput.Text, HttpStatusCode.NotFound);
        }

        // This marker selects the plain-text builder, which reads status and message from the data
        // object itself rather than from a referenced ResponseInfo.
        if (response.Data.Meta.Name == "EmptyResponseInfo")
        {
            return BuildEmptyResponse(response);
        }
        
        return BuildDesiredResponse(request, response);
    }

    private ContentResult BuildEmptyResponse(EndpointResponse response)
    {
        var builder = new HttpEmptyResponseContentBuilder();

        return builder.WriteResponse(response.Data);
    }

    private ContentResult BuildDesiredResponse(EndpointRequest context, EndpointResponse response)
    {
        var builder = new HttpResponseContentBuilder(context);

        return builder.WriteResponse(response.Data);
    }

    private ContentResult GetContentResult(string content, HttpStatusCode statusCode)
    {
        return new ContentResult
        {
            ContentType = "application/text",
            Content = content,
            StatusCode = (int)statusCode
        };
    }
}
