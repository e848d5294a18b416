/*
 * Turns exceptions and ErrorInfo records into readable multi-line text and into endpoint
 * responses. The deep variants walk an inner chain, outermost first, and append one GetDetails
 * block per level. The Exception form of GetDetails adds parts specific to CPException and
 * DbProviderException, while the ErrorInfo form prints only values already stored in the record.
 */
using System.Collections;
using System.Net;
using System.Text;

namespace Selmerel.Core;

public static class ExceptionDetailExtensionMethods
{
    public static string GetDetailsDeep(this Exception ex)
    {
        var result = new StringBuilder();

        // Example: an exception with one inner exception yields two blocks, outer then inner, each
        // followed by a line break; a null ex yields an empty string.
        for (var e = ex; e != null; e = e.InnerException)
        {
            result.AppendLine(e.GetDetails());
        }

        return result.ToString();
    }

    public static string GetDetailDeep(this ErrorInfo errorInfo)
    {
        var result = new StringBuilder();

        for (var e = errorInfo; e != null; e = e.InnerErrorInfo)
        {
            result.AppendLine(e.GetDetails());
        }

        return result.ToString();
    }

    public static string GetDetails(this Exception ex)
    {
        var result = new StringBuilder();

        result.AppendLine($"Exception Message: {ex.Message}");
        result.AppendLine();
        result.AppendLine($"Exception Class Name: {ex.GetType()}");
        result.AppendLine();

        // Version and OS are queried when the text is built, not taken from the exception, so they
        // describe the current process.
        var productVersion = ErrorInfo.GetVersionInfo();
        var osInfo = ErrorInfo.GetOSInfo();
        result.AppendLine($"Product Version: {productVersion}");
        result.AppendLine($"OS Info: {osInfo}");
        result.AppendLine();

        result.AppendLine($"Stacktrace: {ex.StackTrace}");
        result.AppendLine();

        if (ex is CPException cpException && !string.IsNullOrEmpty(cpException.AdditionalData))
        {
            result.AppendLine();
            result.AppendLine($"Additional Data: {cpException.AdditionalData}");
        }

        var exceptionData = ex.Data;
        // Each Data entry is written as key: value, one per line, in the dictionary's enumeration
        // order.
        if (exceptionData != null && exceptionData.Count > 0)
        {
            result.AppendLine();
            result.AppendLine("Exception Data:");

            foreach (DictionaryEntry de in ex.Data)
            {
                result.AppendLine($"{de.Key}: {de.Value}");
            }
        }

        if (ex is DbProviderException dbEx && dbEx.ErrorContext is { } context)
        {
            // Uses a bare \n rather than AppendLine. Because ErrorContext starts non-null, a
            // DbProviderException built without a context still prints this line, with zero
            // timeouts.
            result.Append($"Command timeout {context.CommandTimeout}. Connection timeout {context.ConnectionTimeout}. Repository {context.IsRepository}.\n");
        }

        return result.ToString();
    }

    public static string GetDetails(this ErrorInfo errorInfo)
    {
        var result = new StringBuilder();

        if (!string.IsNullOrEmpty(errorInfo.AdditionalData))
        {
            result.AppendLine($"Additional Info: {errorInfo.AdditionalData}");
        }

        result.AppendLine();
        result.AppendLine($"Message : {errorInfo.Message}");
        result.AppendLine();

        if (!string.IsNullOrWhiteSpace(errorInfo.HelpLink))
        {
            result.AppendLine($"Help: {errorInfo.HelpLink}");
        }

        // These come from the record's stored fields, unlike the Exception form, which queries
        // them at format time.
        result.AppendLine($"Product Version: {errorInfo.ProductVersion}");
        result.AppendLine($"OS Info: {errorInfo.OSVersion}");
        result.AppendLine();
        result.AppendLine($"Exception Class Name: {errorInfo.ExceptionClassName}");
        result.AppendLine();
        result.AppendLine($"Stacktrace: {errorInfo.StackTrace}");

        if (!string.IsNullOrEmpty(errorInfo.AdditionalData))
        {
            result.AppendLine();
            result.AppendLine($"Additional Data: {errorInfo.AdditionalData}");
        }

        return result.ToString();
    }

    public static EndpointResponse BuildEndpointResponse(this Exception ex)
    {
        // API exceptions keep their own error code and ErrorInfo; any other exception becomes HTTP
        // 500 with an ErrorInfo built from it.
        if (ex is ApiExceptionBase apiException)
        {
            return new EndpointResponse(apiException.ErrorCode, apiException.BuildErrorInfo());
        }

        return new EndpointResponse(HttpStatusCode.InternalServerError, new ErrorInfo(ex));
    }

    public static string BuildRestErrorMsg(this ErrorInfo error)
    {
        var msg = new StringBuilder();
        // Shorter than GetDetails: only the message and, when present, the help link, with no
        // stack trace or version data.
        msg.AppendLine($"Message : {error.Message}");
        msg.AppendLine();
        if (!string.IsNullOrWhiteSpace(error.HelpLink))
        {
            msg.AppendLine($"Help: {error.HelpLink}");
        }

        return msg.ToString();
    }
}
