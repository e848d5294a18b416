/*
 * Converts a source file to text by running a configured dataflow that contains a REST request
 * action and reading a "text" value from the JSON it returns. ConvertAsync loads the flow, writes
 * the file path into the flow's 'file' variable and builds a request record that carries the path
 * as a multipart field, a URL or query parameter, or a JSON body field. It then runs the flow in a
 * pipeline and waits on a completion source that the pipeline's events settle. After the pipeline
 * is closed, the processed record's response info is read and its Content is parsed. The
 * field-lookup helpers share one rule: a field with a known file-like name wins, and otherwise a
 * lone candidate is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.PythonServer;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.DataTransfer.REST;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using IRestInput = Selmerel.DataTransfer.REST.IRestInput;

namespace Selmerel.DataTransfer;

public class CustomOcrApiConverterStrategy : IConverterStrategy
{
    private readonly IFlowRuntimeContext _context;

    public CustomOcrApiConverterStrategy(IFlowRuntimeContext context)
    {
        _context = context;
    }

    /// <summary>
    /// The result is the "text" (or "Text") value from the JSON Content of the flow's response
    /// info. Every failure surfaces as an Exception, and the message includes the request debug
    /// text when it is available.
    /// </summary>
    public async Task<string> ConvertAsync(
        IModelConverterRequest request,
        CancellationToken cancellationToken,
        IFlowRuntimeContext context,
        Dictionary<string, string>? headers = null
    )
    {
        // Only CustomOcrApiRequest carries the flow path and the source file path, so any other
        // request type is rejected before anything is loaded.
        if (request is not CustomOcrApiRequest customOcrRequest)
        {
            throw new ArgumentException("Custom OCR API strategy requires CustomOcrApiRequest.", nameof(request));
        }

        var apiFlowPath = customOcrRequest.ApiFlowPath;
        if (string.IsNullOrWhiteSpace(apiFlowPath))
        {
            throw new Exception("Custom OCR API flow path is required.");
        }

        // When the runtime context has a job, the flow is loaded as part of that host job and
        // receives the context. Otherwise a null context is passed.
        var hostJob = context.Job != null;
        var apiDocument = (RDataflowDocument)FlowDocument.Load(
            apiFlowPath,
            context.DocumentContext?.Archive,
            hostJob,
            FileType.Df,
            context.DocumentContext,
            hostJob ? context : null,
            context.Host
        );

        // These assignments fill only what the loaded document left null. User info falls back
        // from the document context, to the job, to a new UserInfo(true).
        apiDocument.Host ??= context.Host;
        apiDocument.Archive ??= context.DocumentContext?.Archive;
        apiDocument.UserInfo ??= context.DocumentContext?.UserInfo ?? context.Job?.UserInfo ?? new UserInfo(true);

        // This runs before the request record is built and before the pipeline starts. It throws
        // if the flow lacks a Variables action with a 'file' parameter.
        SetFilePathVariable(apiDocument, customOcrRequest.SourceFilePath);

        // Pushdown is turned off both here and in the monitoring info below, so the flow runs in
        // the pipeline rather than being pushed down.
        var job = new Job(apiDocument, apiFlowPath, null, false)
        {
            Host = context.Host,
            IsApiRuntimeJob = true,
            JobOptions = new JobOptions
            {
                PushdownOption = PushdownOption.None
            },
            UserInfo = context.DocumentContext?.UserInfo ?? context.Job?.UserInfo ?? new UserInfo(true)
        };

        job.Archive = context.DocumentContext?.Archive;

        var monitoringInfo = new DataflowMonitoringInfo
        {
            IsPushdown = false
        };

        var chain = DataflowChain.BuildJobChain(monitoringInfo, job, 0);
        var pipeline = DataflowPipelineEndpoint.Create(job, context.Host, chain);
        pipeline.SetCancellationToken(cancellationToken);

        // RunContinuationsAsynchronously keeps the code after the await from running inline on
        // whatever thread raises Completed or UnhandledException. The Try* setters let the first
        // outcome win and ignore any later events.
        var completionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        EventHandler<EventArgs> completedHandler = (_, _) => completionSource.TrySetResult(true);
        // When the error carries no ErrorInfo, a generic exception is used so the awaiting code
        // still fails instead of hanging.
        EventHandler<UnhandledErrorEventArgs> unhandledExceptionHandler = (_, e) =>
            completionSource.TrySetException(e.ErrorInfo?.BuildException() ?? new Exception("Custom OCR API flow failed."));
        pipeline.Completed += completedHandler;
        pipeline.UnhandledException += unhandledExceptionHandler;

        // This is declared outside the try so that the catch and the later response checks can
        // quote it. If BuildRequestRecord throws, it stays empty and the catch uses the
        // "unavailable" text instead.
        string requestDebugInfo = string.Empty;
        try
        {
            var requestRecord = BuildRequestRecord(apiDocument, customOcrRequest.SourceFilePath, out requestDebugInfo);
            LogRequestDebug(context.Job?.TraceWriter, requestDebugInfo);
            var runtimeContext = new ApiRuntimeContext(
                apiDocument,
                new QueryParameters(string.Empty))
            {
                RequestRecord = requestRecord
            };

            // The pipeline is initialised, then started, and only then given the request context.
            pipeline.Initialize();
            pipeline.Start();
            pipeline.ProcessRequest(runtimeContext);

            // The registration is made after ProcessRequest. If the token is already cancelled,
            // Register runs the callback at once and the await ends as cancelled. The registration
            // is disposed when the try block exits.
            using var cancellationRegistration = cancellationToken.Register(() =>
                completionSource.TrySetCanceled(cancellationToken));

            await completionSource.Task.ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Every exception is wrapped here, including cancellation, so callers receive a plain
            // Exception whose inner exception is the original, rather than an
            // OperationCanceledException.
            var failureContext = string.IsNullOrWhiteSpace(requestDebugInfo)
                ? "Custom OCR API request info is unavailable."
                : $"Request details: {requestDebugInfo}";

            throw new Exception($"Custom OCR API flow failed. {failureContext}", ex);
        }
        finally
        {
            // Handlers are detached and the pipeline closed on every path, so a late event cannot
            // touch this completion source.
            pipeline.Completed -= completedHandler;
            pipeline.UnhandledException -= unhandledExceptionHandler;
            pipeline.CloseResource();
        }

        // Processed is read after CloseResource. A missing result or a non-record result is
        // reported as "no response".
        var responseRecord = pipeline.Processed as RecordObject
            ?? throw new Exception($"Custom OCR API flow did not return a response. {requestDebugInfo}");

        // Response info is either a referenced child named ResponseInfo, or the record itself when
        // its layout is named ResponseInfo or EmptyResponseInfo, compared case-insensitively.
        var responseInfoIndex = responseRecord.Meta.GetReferencedIndex("ResponseInfo");
        IDataObject? responseInfo = null;
        if (responseInfoIndex >= 0)
        {
            responseInfo = responseRecord.GetReferenced(responseInfoIndex);
        }
        else if (string.Equals(responseRecord.Meta.Name, "ResponseInfo", StringComparison.OrdinalIgnoreCase) ||
                 string.Equals(responseRecord.Meta.Name, "EmptyResponseInfo", StringComparison.OrdinalIgnoreCase))
        {
            responseInfo = responseRecord;
        }

        if (responseInfo == null)
        {
            throw new Exception($"Custom OCR API flow response is missing response info. {requestDebugInfo}");
        }

        var content = GetOptionalString(responseInfo, "Content");
        if (string.IsNullOrWhiteSpace(content))
        {
            // The status code stays 0 when the field is missing or not an integer. For example,
            // "abc" fails TryParse, so the message reads "returned 0".
            var statusCode = 0;
            var statusCodeRaw = GetOptionalString(responseInfo, "HttpStatusCode");
            if (!string.IsNullOrWhiteSpace(statusCodeRaw))
            {
                int.TryParse(statusCodeRaw, out statusCode);
            }

            // The ?? operator skips only null values, so an empty CustomMessage that is present is
            // used as the message and HttpStatusDescription is not consulted.
            var message = GetOptionalString(responseInfo, "CustomMessage")
                ?? GetOptionalString(responseInfo, "HttpStatusDescription")
                ?? "Custom OCR API flow response content is empty.";

            throw new Exception($"Custom OCR API flow returned {statusCode}: {message}. {requestDebugInfo}");
        }
        return ExtractTextFromJson(content);
    }

    /// <summary>
    /// Uses the first REST Request action in the flow. The path goes either into a multipart file
    /// field or, failing that, into parameters and/or a JSON body. The debug string describes the
    /// request before the builder turns it into a record.
    /// </summary>
    private static RecordObject BuildRequestRecord(
        RDataflowDocument apiDocument,
        string sourceFilePath,
        out string requestDebugInfo)
    {
        var restInput = apiDocument.Actions
            .Select(action => action.ItemData)
            .OfType<DataflowItemDataRestRequest>()
            .FirstOrDefault()
            ?? throw new Exception("Custom OCR API flow must contain a REST Request action.");

        var request = new EndpointRequestBase
        {
            RequestContentType = GetRequestContentType(restInput),
            QueryParams = new QueryParameters(string.Empty),
            RequestHeaders = [],
            UrlParameters = []
        };

        var multipartField = GetMultipartFileField(restInput.InputLayout);

        if (multipartField != null)
        {
            // In the multipart branch the action's own content type is overridden, and the path is
            // sent only as a field of the JSON request data. Parameters are not touched in this
            // branch.
            request.RequestContentType = "multipart/form-data";
            request.RequestData = BuildMultipartFileRequestJson(multipartField, sourceFilePath);
        }
        else
        {
            ApplyFilePathParameters(restInput, request, sourceFilePath);
            ApplyFilePathBody(restInput, request, sourceFilePath);
        }

        requestDebugInfo = BuildRequestDebugInfo(restInput, request);
        var builder = RestRequestBuilderFactory.CreateInstance(restInput);
        return builder.BuildCompleteRecord(request);
    }

    /// <summary>
    /// Takes the first parameter action and its first single-value parameter named 'file', compared
    /// case-insensitively. The value is set under the parameter's own name so its stored casing is
    /// kept.
    /// </summary>
    private static void SetFilePathVariable(RDataflowDocument apiDocument, string sourceFilePath)
    {
        var variablesAction = apiDocument.Actions
            .Select(action => action.ItemData)
            .OfType<DataflowItemDataParameter>()
            .FirstOrDefault()
            ?? throw new Exception("Custom OCR API flow must contain a Variables action with a 'file' parameter.");

        var targetParameter = variablesAction.Parameters
            .OfType<ParameterInfoSingleValue>()
            .FirstOrDefault(parameter => parameter.Name.Equals("file", StringComparison.OrdinalIgnoreCase))
            ?? throw new Exception("Custom OCR API flow Variables action must contain a 'file' parameter.");

        variablesAction.SetParameterValue(targetParameter.Name, sourceFilePath);
    }

    /// <summary>
    /// "text" is tried before "Text". A JSON null or blank value counts as missing. That "missing"
    /// exception is not a JsonException, so it propagates unwrapped. Content that is not a JSON
    /// object makes JObject.Parse throw a JsonException, which is wrapped below.
    /// </summary>
    private static string ExtractTextFromJson(string content)
    {
        try
        {
            var obj = JObject.Parse(content);
            var text = obj["text"]?.ToString()
                ?? obj["Text"]?.ToString();

            if (string.IsNullOrWhiteSpace(text))
            {
                throw new Exception("Custom OCR API response JSON did not contain a 'text' field.");
            }

            return text;
        }
        catch (JsonException ex)
        {
            throw new Exception("Custom OCR API flow returned invalid JSON content.", ex);
        }
    }

    /// <summary>
    /// Returns null when the layout has no element with that name or when the stored value is null.
    /// </summary>
    private static string? GetOptionalString(IDataObject dataObject, string elementName)
    {
        var idx = dataObject.Meta.GetElementIndex(elementName);
        return idx < 0 ? null : dataObject.GetValue(idx)?.ToString();
    }

    /// <summary>
    /// The first referenced layout (the request root) is searched before the top-level elements.
    /// Only fields marked as multipart File count. If the root's file field has a blank name, the
    /// search falls through to the top-level elements.
    /// </summary>
    private static MultipartFileFieldInfo? GetMultipartFileField(IMetaObject inputLayout)
    {
        var requestRoot = inputLayout.Referenced.Count > 0
            ? inputLayout.Referenced[0]
            : null;

        var rootFile = requestRoot?.Elements
            .OfType<RecordField>()
            .FirstOrDefault(field => field.MultipartFieldType == MultipartFieldType.File);

        if (rootFile != null && !string.IsNullOrWhiteSpace(rootFile.Name))
        {
            return new MultipartFileFieldInfo(
                requestRoot != null ? requestRoot.Name : null,
                rootFile.Name);
        }

        var directFile = inputLayout.Elements
            .OfType<RecordField>()
            .FirstOrDefault(field => field.MultipartFieldType == MultipartFieldType.File);

        return directFile is null || string.IsNullOrWhiteSpace(directFile.Name)
            ? null
            : new MultipartFileFieldInfo(null, directFile.Name);
    }

    /// <summary>
    /// JSON maps to "application/json"; every other format uses the enum's description text.
    /// </summary>
    private static string GetRequestContentType(IRestInput restInput)
    {
        return restInput.RequestFormat == RestFormatType.Json
            ? "application/json"
            : restInput.RequestFormat.GetDescription();
    }

    /// <summary>
    /// Header parameters are never candidates. A URL-located field is added to UrlParameters, and
    /// any other location is added as a query parameter.
    /// </summary>
    private static void ApplyFilePathParameters(
        DataflowItemDataRestRequest restInput,
        EndpointRequestBase request,
        string sourceFilePath)
    {
        var filePathField = GetFilePathParameterField(restInput.Parameters);
        if (filePathField == null || string.IsNullOrWhiteSpace(filePathField.Name))
        {
            return;
        }

        // These ensure the collections exist before they are added to, even if a caller passes a
        // request whose collections are null.
        request.QueryParams ??= new QueryParameters(string.Empty);
        request.UrlParameters ??= [];

        if (filePathField.ParameterType == RestParameterLocationType.Url)
        {
            request.UrlParameters.Add(new NameValue(filePathField.Name, sourceFilePath));
        }
        else
        {
            request.QueryParams.Add(filePathField.Name, sourceFilePath);
        }
    }

    private static void ApplyFilePathBody(
        DataflowItemDataRestRequest restInput,
        EndpointRequestBase request,
        string sourceFilePath)
    {
        // RequestData is left unset when the action has no body or no file field can be chosen.
        if (!restInput.HasRequestBody)
        {
            return;
        }

        var bodyFileInfo = GetRequestBodyFileField(restInput.InputLayout);
        if (bodyFileInfo is null)
        {
            return;
        }

        request.RequestData = BuildRequestBodyJson(bodyFileInfo, sourceFilePath);
    }

    /// <summary>
    /// Examples of the selection rule. Candidates [id, source_file] give source_file. Candidates
    /// [id, name] give null because the choice is ambiguous. Candidates [id] give id because it is
    /// the only non-header field.
    /// </summary>
    private static RecordField? GetFilePathParameterField(RecordLayout parameters)
    {
        var candidates = parameters.Fields
            .OfType<RecordField>()
            .Where(field => field.ParameterType != RestParameterLocationType.Header)
            .ToList();

        if (candidates.Count == 0)
        {
            return null;
        }

        var namedField = candidates.FirstOrDefault(field => IsFileFieldName(field.Name));

        if (namedField != null)
        {
            return namedField;
        }

        if (candidates.Count != 1)
        {
            return null;
        }

        var singleField = candidates[0];
        return string.IsNullOrWhiteSpace(singleField.Name) ? null : singleField;
    }

    /// <summary>
    /// Same root-first search as the multipart lookup, but it uses the name-based rule in
    /// FindFileField instead of the multipart marker.
    /// </summary>
    private static RequestBodyFieldInfo? GetRequestBodyFileField(IMetaObject inputLayout)
    {
        var requestRoot = inputLayout.Referenced.Count > 0
            ? inputLayout.Referenced[0]
            : null;

        var requestRootField = FindFileField(requestRoot?.Elements.OfType<RecordField>());

        if (requestRootField is not null && !string.IsNullOrWhiteSpace(requestRootField.Name))
        {
            return new RequestBodyFieldInfo(
                requestRoot is null ? null : requestRoot.Name,
                requestRootField.Name);
        }

        var bodyField = FindFileField(inputLayout.Elements.OfType<RecordField>());

        return bodyField is null || string.IsNullOrWhiteSpace(bodyField.Name)
            ? null
            : new RequestBodyFieldInfo(null, bodyField.Name);
    }

    /// <summary>
    /// The same rule as GetFilePathParameterField. The input is materialised once as a list so
    /// Count and indexing do not enumerate it again.
    /// </summary>
    private static RecordField? FindFileField(IEnumerable<RecordField>? fields)
    {
        if (fields is null)
        {
            return null;
        }

        var candidates = fields as IList<RecordField> ?? fields.ToList();
        if (candidates.Count == 0)
        {
            return null;
        }

        var namedField = candidates.FirstOrDefault(field => IsFileFieldName(field.Name));
        if (namedField != null)
        {
            return namedField;
        }

        if (candidates.Count != 1)
        {
            return null;
        }

        var singleField = candidates[0];
        return string.IsNullOrWhiteSpace(singleField.Name) ? null : singleField;
    }

    /// <summary>
    /// Matching is exact apart from case, so "FilePath" matches but "file-path" and "inputFile" do
    /// not.
    /// </summary>
    private static bool IsFileFieldName(string? fieldName)
    {
        if (string.IsNullOrWhiteSpace(fieldName))
        {
            return false;
        }

        return fieldName.Equals("file", StringComparison.OrdinalIgnoreCase) ||
               fieldName.Equals("filepath", StringComparison.OrdinalIgnoreCase) ||
               fieldName.Equals("file_path", StringComparison.OrdinalIgnoreCase) ||
               fieldName.Equals("sourcefile", StringComparison.OrdinalIgnoreCase) ||
               fieldName.Equals("sourcefilepath", StringComparison.OrdinalIgnoreCase) ||
               fieldName.Equals("source_file", StringComparison.OrdinalIgnoreCase) ||
               fieldName.Equals("source_file_path", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// With RootName "request", FieldName "document" and path "scan.png", the result is
    /// {"request":{"document":"scan.png"}}. With a null RootName it is {"document":"scan.png"}.
    /// </summary>
    private static string BuildMultipartFileRequestJson(MultipartFileFieldInfo info, string sourceFilePath)
    {
        var payload = new JObject
        {
            [info.FieldName] = sourceFilePath
        };

        JObject outerPayload = info.RootName is null
            ? payload
            : new JObject
            {
                [info.RootName] = payload
            };

        return outerPayload.ToString(Newtonsoft.Json.Formatting.None);
    }

    /// <summary>
    /// Produces the same shape as the multipart payload: the field is nested under the root name
    /// when there is one, and written unindented.
    /// </summary>
    private static string BuildRequestBodyJson(RequestBodyFieldInfo info, string sourceFilePath)
    {
        var payload = new JObject
        {
            [info.FieldName] = sourceFilePath
        };

        JObject outerPayload = info.RootName is null
            ? payload
            : new JObject
            {
                [info.RootName] = payload
            };

        return outerPayload.ToString(Newtonsoft.Json.Formatting.None);
    }

    /// <summary>
    /// Nothing is logged when the host context has no job, because the caller passes that job's
    /// trace writer.
    /// </summary>
    private static void LogRequestDebug(TraceWriter? traceWriter, string requestDebugInfo)
    {
        if (traceWriter is null)
        {
            return;
        }

        traceWriter.WriteActionTrace(
            TraceEvent.CUSTOM_API,
            nameof(CustomOcrApiConverterStrategy),
            requestDebugInfo);
    }

    /// <summary>
    /// Null or blank parts are shown as "&lt;empty&gt;", so the string always lists the method,
    /// content type, parameters, headers and body in a fixed order.
    /// </summary>
    private static string BuildRequestDebugInfo(
        DataflowItemDataRestRequest restInput,
        EndpointRequestBase request)
    {
        var queryParams = FormatQueryParams(request.QueryParams);
        var urlParams = FormatNameValues(request.UrlParameters);
        var headers = FormatNameValues(request.RequestHeaders);
        var body = string.IsNullOrWhiteSpace(request.RequestData) ? "<empty>" : request.RequestData;

        return $"Custom OCR API request: Method={restInput.RestMethod}, ContentType={request.RequestContentType}, " +
               $"QueryParams=[{queryParams}], UrlParams=[{urlParams}], Headers=[{headers}], Body={body}";
    }

    /// <summary>
    /// Each key is printed once, with its values joined by "|", and the pairs are separated by
    /// commas.
    /// </summary>
    private static string FormatQueryParams(QueryParameters? queryParams)
    {
        if (queryParams is null || queryParams.Count == 0)
        {
            return "<empty>";
        }

        return string.Join(", ", queryParams.Select(pair => $"{pair.Key}={string.Join("|", pair.Value)}"));
    }

    /// <summary>
    /// Both a null collection and an empty one print as "&lt;empty&gt;".
    /// </summary>
    private static string FormatNameValues(IEnumerable<NameValue>? values)
    {
        if (values is null)
        {
            return "<empty>";
        }

        var entries = values.ToList();
        return entries.Count == 0 ? "<empty>" : string.Join(", ", entries.Select(pair => $"{pair.Name}={pair.Value}"));
    }

    /// <summary>
    /// A null RootName means the file field sits at the top level of the JSON payload rather than
    /// under a root object.
    /// </summary>
    private sealed record MultipartFileFieldInfo(string? RootName, string FieldName);

    private sealed record RequestBodyFieldInfo(string? RootName, string FieldName);
}
