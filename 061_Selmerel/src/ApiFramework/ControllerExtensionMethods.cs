/*
 * Extension methods that turn an EndpointResult into a ResponseLog for request logging, copying
 * its content fields and turning the status code into description text.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using System.Net;

namespace Selmerel.ApiFramework;

public static class ControllerExtensionMethods
{
    public static bool IsStreamResponse(this EndpointResult response)
    {
        // A result counts as a stream exactly when FileStreamResult is set, whatever Content
        // holds.
        return response.FileStreamResult != null;
    }

    public static ResponseLog ToRespLog(this EndpointResult response)
    {
        var respLog = new ResponseLog()
        {
            Content = response.Content,
            ContentType = response.ContentType,
            HttpCode = GetCode(response.StatusCode),
            Error = response.Error,
            ContentLength = response.ContentLength
        };

        // avoid StreamResponse body in request log
        if (response.IsStreamResponse())
        {
            respLog.Content = Localizable.Strings.StreamResponse;
        }

        return respLog;
    }

    private static string GetCode(int? code)
    {
        // A null status code is logged as the description of HttpStatusCode.OK.
        if (code.HasValue)
        {
            return EnumProcessor.GetDescription(typeof(HttpStatusCode), code);
        }
        else
        {
            return HttpStatusCode.OK.GetDescription();
        }
    }
}
