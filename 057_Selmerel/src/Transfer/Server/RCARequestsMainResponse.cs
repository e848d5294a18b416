/*
 * Turns request data into an ASP.NET ContentResult. Which constructor was used decides the output.
 * The message-and-status constructor returns that status directly. The list constructor returns
 * JSON or a 400. The status-object constructor maps the object's status to 400, 403 or 200.
 * GetResponse is the only public entry and routes between these cases.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;

namespace Selmerel.Transfer.Server;

public class RCARequestsMainResponse
{
    private readonly List<RCARequestsResponse> _RequestsToBeSend;
    private readonly string _CustomizedMessage = string.Empty;
    /// <summary>
    /// HttpStatusCode.Continue marks that no error status was supplied. Any other value makes
    /// GetResponse return the message with that status unchanged.
    /// </summary>
    private readonly HttpStatusCode _errorStatusCode = HttpStatusCode.Continue;
    private readonly RCARequestsGetStatusFromIds _statusAndPurpose;

    /// <summary>
    /// The error message may be null or empty. In either case the list itself is returned rather
    /// than an error.
    /// </summary>
    public RCARequestsMainResponse(List<RCARequestsResponse> requestsToBeSend, string errorMessage)
    {
        _RequestsToBeSend = requestsToBeSend;
        _CustomizedMessage = errorMessage;
    }

    public RCARequestsMainResponse(string customUserMessage, HttpStatusCode httpStatusCode)
    {
        _CustomizedMessage = customUserMessage;
        _errorStatusCode = httpStatusCode;
    }

    public RCARequestsMainResponse(RCARequestsGetStatusFromIds fromIdResponse)
    {
        _statusAndPurpose = fromIdResponse;
    }

    /// <summary>
    /// If the list constructor received a null list, control falls through to
    /// GenerateResponseFromId. There the missing status object produces a 422. The error branch
    /// sets no ContentType.
    /// </summary>
    public ContentResult GetResponse() =>
        _errorStatusCode == HttpStatusCode.Continue
        ? (_RequestsToBeSend != null ? GenerateResponseForArray() : GenerateResponseFromId())
        : new ContentResult { Content = _CustomizedMessage, StatusCode = (int)_errorStatusCode };

    /// <summary>
    /// A non-empty message wins over the list and goes out as a 400 body. An empty or null list
    /// serializes to an empty JSON array with 200.
    /// </summary>
    private ContentResult GenerateResponseForArray()
    {
        if (string.IsNullOrEmpty(_CustomizedMessage))
        {
            if (_RequestsToBeSend?.Count > 0)
            {
                return new ContentResult
                {
                    ContentType = "application/json",
                    Content = JsonSerializer.Serialize(_RequestsToBeSend),
                    StatusCode = StatusCodes.Status200OK
                };
            }

            return new ContentResult
            {
                ContentType = "application/json",
                Content = JsonSerializer.Serialize(Enumerable.Empty<ResourceCatalogArtifactRequests>()),
                StatusCode = StatusCodes.Status200OK
            };
        }

        return new ContentResult
        {
            ContentType = "application/json",
            Content = _CustomizedMessage,
            StatusCode = StatusCodes.Status400BadRequest
        };
    }

    /// <summary>
    /// Status NotApproved maps to 400, DENIED maps to 403, and anything else, null included, maps
    /// to 200. Each case returns the serialized status object.
    /// </summary>
    private ContentResult GenerateResponseFromId()
    {
        if (_statusAndPurpose is null)
        {
            return new ContentResult
            {
                Content = Localizable.Messages.CantUpdateRequestPleaseTryAgainLater.Text,
                ContentType = "application/json",
                StatusCode = StatusCodes.Status422UnprocessableEntity
            };
        }
        if (_statusAndPurpose.Status is var status && status == RCARequestsActions.NotApproved.ToString())
        {
            return new ContentResult
            {
                Content = JsonSerializer.Serialize(_statusAndPurpose),
                ContentType = "application/json",
                StatusCode = StatusCodes.Status400BadRequest
            };
        }

        if (_statusAndPurpose.Status is var deniedStatus && deniedStatus == RCARequestsStatus.DENIED.ToString())
        {
            return new ContentResult
            {
                Content = JsonSerializer.Serialize(_statusAndPurpose),
                ContentType = "application/json",
                StatusCode = StatusCodes.Status403Forbidden
            };
        }

        return new ContentResult
        {
            Content = JsonSerializer.Serialize(_statusAndPurpose),
            ContentType = "application/json",
            StatusCode = StatusCodes.Status200OK
        };
    }
}
