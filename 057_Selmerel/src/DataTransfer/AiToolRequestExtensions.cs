/*
 * Extension helpers for AiToolCallRequest. GetRequestRecord builds the request record lazily and
 * memoizes it on the request. A WriteExecutionTrace overload with a default Info severity takes
 * one-argument trace calls, because the instance method requires two arguments.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Newtonsoft.Json.Linq;

namespace Selmerel.DataTransfer;

public static class AiToolRequestExtensions
{
    public static RecordObject GetRequestRecord(this AiToolCallRequest request)
    {
        // The ??= operator builds the record only on the first call and stores it, so later calls
        // return the same object; a record assigned beforehand skips the builder.
        return request.RequestRecord ??= BuildRecordObject(request);
    }
    
    private static RecordObject BuildRecordObject(AiToolCallRequest request)
    {
        return request.RequestItemData.BuildRequestRecord(request);
    }

    public static string GetParamsKey(this AiToolCallRequest request)
    {
        var key = request.RuntimeInfo?.ToolName ?? request.FunctionDefinition.Name;

        return key;
    }
    public static void WriteExecutionTrace(this AiToolCallRequest request, string message, TraceSeverity severity = TraceSeverity.Info)
    {
        if (request.RuntimeInfo != null)
        {
            var traceItem = new TraceItem
                            {
                                SessionId = request.RuntimeInfo.TraceSessionId,
                                Message = message,
                                Severity = severity,
                                CreateDtTm = DateTime.UtcNow
                            };
        }
    }
}
