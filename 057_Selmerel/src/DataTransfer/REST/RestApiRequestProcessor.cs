/*
 * Runs REST calls for a dataflow item and turns each response into an output record, following
 * pagination across calls. The constructor resolves the positions of the Input, Output, Headers
 * and Parameters records in the item's metadata. For an item of exactly type
 * DataflowItemDataRestOpenApi, it also merges settings from a shared connection. OnInitialize
 * creates the client used by every later request. ReadNext, ProcessSetRequest and
 * ProcessSingleRequest each get a resource URL from GetNextUrl and hand it to ProcessRequest,
 * which invokes the call through GetData and places the result in an output record. Pagination
 * state is kept in _Eof, IsFirstPage, PreviousUrl and the item's pagination fields; the set and
 * single entry points reset the page state first, while ReadNext continues from it.
 */
using System.Collections;
using Selmerel.Core; 
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using RestPaginationPattern = Selmerel.Core.RestPaginationPattern;
using FieldLocation = Selmerel.Core.FieldLocation;

namespace Selmerel.DataTransfer.REST;

public class RestApiRequestProcessor : ProcessorBase
{
    private readonly int OutputIndex;
    private readonly int InputIndex;
    public  readonly int IndexOfHeaders;
    public  readonly int IndexOfParams;
    /// <summary>
    /// Set to -1 when there is no inbound metadata, in which case GetParameters returns null and
    /// URLs use defaults only.
    /// </summary>
    private readonly int ParameterIndex;

    protected readonly DataflowItemDataRestOpenApi Rest;
    /// <summary>
    /// Set when a response has no data, when an ETag response is served from cache, or when
    /// pagination reports it is finished; a page with data and more iterations clears it again.
    /// </summary>
    protected bool _Eof;
    private RestSharp.RestClient Client;

    public int CallCount { get; internal set; }
    private string PreviousUrl { get; set; }
    /// <summary>
    /// On the first page the URL is built from parameters; later pages follow the next-URL or
    /// body-cursor rules in GetNextUrl.
    /// </summary>
    private bool IsFirstPage = true;

    public RestApiRequestProcessor(DataflowItemDataRestOpenApi rest, IFlowRuntimeContext context)
        : base(rest.Name)
    {
        Context = context;
        Rest = rest;
        InputIndex = Rest.DisplayMeta.GetReferencedIndex("Input");
        OutputIndex = Rest.DisplayMeta.GetReferencedIndex("Output");
        var outgoingMeta = Rest.OutboundMeta.GetReferencedAt(InputIndex);
        IndexOfHeaders = outgoingMeta.GetReferencedIndex("Headers");
        IndexOfParams = outgoingMeta.GetReferencedIndex("Parameters");
        var incomingMeta = Rest.InboundMeta?.GetReferencedAt(0);

        // Only the exact type reads "Parameters" and takes a shared connection; derived item types
        // read "UrlParameters" and keep their own connection settings.
        if (rest.GetType() == typeof(DataflowItemDataRestOpenApi))
        {
            ParameterIndex = incomingMeta?.GetReferencedIndex("Parameters") ?? -1;
            SetConnection(rest);
            return;
        }

        ParameterIndex = incomingMeta?.GetReferencedIndex("UrlParameters") ?? -1;
    }

    private void SetConnection(DataflowItemDataRestOpenApi rest)
    {
        if (string.IsNullOrEmpty(rest.SharedConnectionName))
        {
            throw new TransferException(string.Format(Localizable.Messages.NoShareConnectionFoundP0.Text, rest.Name));
        }

        var shared = Context.DocumentContext.RestApiConnections[rest.SharedConnectionName];

        if (shared?.ApiConnectInfo == null)
        {
            throw new TransferException(string.Format(Localizable.Messages.NoShareConnectionFoundP0.Text, rest.Name));
        }

        rest.AuthInfo = shared.ApiConnectInfo.AuthenticationInfo;

        if (shared.ApiConnectInfo.Parameters != null)
        {
            foreach (RestParameterProperties parameter in shared.ApiConnectInfo.Parameters)
            {
                // Parameters already defined on the item with the same name and location win over
                // those from the shared connection.
                if (rest.RestParameters.Any(x => x.Name == parameter.Name && x.ParameterType == parameter.ParameterType))
                {
                    continue;
                }

                rest.RestParameters.Add(parameter);
            }
        }

        // The base URL is resolved after the merge, so URL segment parameters coming from the
        // shared connection are included.
        rest.BaseUrl = RestApiHelper.GetUrlParametersFromApiBaseUrl(rest.BaseUrl,
            rest.RestParameters.Where(x => x.ParameterType == RestParameterLocationType.UrlSegmentParam));

        rest.TimeoutMilliseconds = shared.ApiConnectInfo.Timeout;
        rest.AddClientCertificates = shared.ApiConnectInfo.AddClientCertificates;
    }

    protected override void OnInitialize()
    {
        Client = Rest.CreateClient(Context);
    }

    public RecordObject ReadNext()
    {
        // Once end-of-data is reached every further call returns null; an exception is reported
        // through RaiseUnhandledException and also yields null.
        if (_Eof)
        {
            return null;
        }

        try
        {
            var nextUrl = GetNextUrl();
            var data = ProcessRequest(nextUrl);

            if (data == null)
            {
                _Eof = true;
            }

            return data;
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(ex);
        }

        return null;
    }

    internal IEnumerable<RecordObject> ProcessSetRequest(IDataObject mapped)
    {
        RecordObject input = null;
        RecordObject urlParameters = null;
        // Resetting the page state makes each set request start from the first page, so the loop
        // check does not compare against the last URL of a previous set.
        IsFirstPage = true;
        PreviousUrl = null;

        if (mapped is null)
        {
            ProcessAsSource(ref input, ref urlParameters);
        }
        else
        {
            input = GetInput(mapped);
            urlParameters = GetParameters(input);
        }

        RecordObject toReturn;

        do
        {
            var nextUrl = GetNextUrl(urlParameters);

            toReturn = ProcessRequest(nextUrl, input);
            
            // Incoming headers and parameters are processed even when the page returned no data.
            new RestApiClientParamsProcessor().ProcessIncomingHeaderAndParameters(this, mapped ?? input, toReturn);

            if (toReturn != null)
                yield return toReturn;

        } while (toReturn != null && Rest.RestMethod.SupportsPagination() && !_Eof);
    }

    private void ProcessAsSource(ref RecordObject input, ref RecordObject urlParameters)
    {
        // When required parameters lack values, the request goes ahead only if inbound maps are
        // bound to default values; otherwise input and urlParameters stay null.
        if (Rest is null || Rest.AreValuesMissingForRequiredParameters(null, false).Item1)
        {
            if (!Rest.AreInboundMapsBoundToDefaultValues())
            {
                return;
            }
        }

        if (Rest.InboundMeta?.Referenced?.Count > 0)
        {
            input = new RecordObject(Rest.InboundMeta.Referenced[0]);
            input.BuildDefaultObject();
        }

        // For GET, only an empty parameter record is prepared and no body child is filled.
        if (Rest.RestMethod is RestMethod.Get)
        {
            urlParameters = new RecordObject(Rest.ParameterMeta);
            return;
        }

        // A missing body child is replaced by a default object built from the input layout, so the
        // body can still be written.
        if (input?.Referenced?.Count() > 0 && input.Referenced[0] == null && Rest.InputLayout.Referenced.Count > 0)
        {
            input.Referenced[0] = new RecordObject(Rest.InputLayout.Referenced[0]);
            (input.Referenced[0] as RecordObject).BuildDefaultObject();
        }
    }

    internal RecordObject ProcessSingleRequest(RecordObject mapped)
    {
        var input = mapped == null ? null : GetInput(mapped);
        IsFirstPage = true;
        PreviousUrl = null;

        RecordObject bodyLayout;

        // The body is the first child when the layout is needed and there are no header names, the
        // whole input when header names exist, and nothing otherwise.
        if (Rest.NeedsInputLayout && Rest.HeaderNames is not { Length: > 0 })
              bodyLayout = input?.GetReferenced(0) as RecordObject;
        else if (Rest.HeaderNames is { Length: > 0 }) //only send headers. Body should be empty
              bodyLayout = input;
        else  bodyLayout = null;            //no body

        var urlParameters = mapped == null ? null : GetParameters(input);
        var nextUrl = GetNextUrl(urlParameters);

        return ProcessRequest(nextUrl, bodyLayout);
    }

    private RecordObject GetInput(IDataObject mapped) => (RecordObject)mapped.GetReferencedOrNull(0);

    private RecordObject GetParameters(IDataObject input)
    {
        if (ParameterIndex < 0)
        {
            return null;
        }

        var required = input?.GetReferenced(ParameterIndex) as RecordObject;

        return required;
    }

    internal RecordObject ProcessRequest(string resource, RecordObject input = null)
    {
        // CallCount counts every attempt, including calls that return no data.
        CallCount++;
        var data = GetData(resource, input);

        if (data == null)
        {
            return null;
        }

        var output = Context.GetFromCacheOrCreate(Rest.OutboundMeta);
        // The Output position is used only when the outbound metadata has more than one referenced
        // record; otherwise the data goes into slot 0.
        var index = Rest.OutboundMeta.Referenced.Count > 1 ? OutputIndex : 0;

        output.SetReferenced(data, index);

        return output;
    }

    private void Deposit(RecordObject output, RestApiContext context)
    {
        if (!Rest.EnableEtags)
        {
            return;
        }

        var etagkey = context.ETagKey;
        var responseETag = context.ResponseContent.ETag;
        // The output is cached under the request's ETag key together with the ETag returned in the
        // response.
        var cachedItem = new ETagCachedItem(responseETag, output);

        ((TransferServer)Context?.Host)?.EtagCache?.Deposit(etagkey, cachedItem);
        Context?.TraceWriter?.WriteJobTrace(string.Format(Localizable.Strings.CachingResponse, Rest.Name), TraceSeverity.Info);
    }

    private RecordObject GetData(string resource, RecordObject input)
    {
        RestApiContext context = Rest.CreateRestApiContext(Context.Host, Client, resource, input);

        using var invoker = RestApiInvokerFactory.GetInstance(Context.Host, Rest, Context);

        invoker.InvokeAndProcessRestCall(context);

        if (context.ResponseContent == null)
        {
            return null;
        }

        // An ETag response is answered from the cache; any other response is parsed into a new
        // output.
        return invoker.IsEtagResponse(context) ? GetCachedData(context) : GetDataObject(context);
    }

    private RecordObject GetCachedData(RestApiContext context)
    {
        try
        {
            var etagkey = context.ETagKey;
            var cache = ((TransferServer)Context.Host)?.EtagCache;
            var data = cache?.GetData(etagkey, Context);

            SetCachedFlag(data);

            return data;
        }
        finally
        {
            // The finally block ends pagination after a cached response even if reading the cache
            // fails.
            _Eof = true;
        }
    }

    private void SetCachedFlag(RecordObject data)
    {
        if (data is null)
        {
            return;
        }

        var obj = (RecordObject)data.GetReferencedOrNull("ResponseInfo");

        if (obj is null)
        {
            return;
        }

        obj.SetValueSafe("IsCachedResponse", true);
	}

    private RecordObject GetDataObject(RestApiContext context)
    {
        var data = context.ResponseContent.GetDataObject();
        var headers = context.ResponseContent.GetHeaders();
        // Pagination state is updated from the parsed data before the output is built, which may
        // set end-of-data.
        UpdateNextPageOrItem(data, context.ResponseContent);

        var index = Rest.OutboundMeta.Referenced.Count > 1 ? OutputIndex : 0;
        var output = Context.GetFromCacheOrCreate(Rest.OutboundMeta.GetReferencedAt(index));

        // Slot 0 holds the response info and slot 1 the parsed data, which is left unset when
        // nothing was parsed.
        output.SetReferenced(context.ResponseContent.ResponseInfo, 0);

        if (data != null)
        {
            output.SetReferenced(data, 1);
        }
        if (context.ResponseContent.HasError)
        {
            // A response error is added as a message even when data was parsed, so it travels with
            // the output.
            var logMessageInfo = new LogMessageInfo(-99, null, context.ResponseContent.ErrorMessage, Name)
            {
                MessageType = LogMessageType.Error
            };
            output.Messages.Add(logMessageInfo);
        }

        // Depositing after the error message means a cached output keeps that message.
        Deposit(output, context);

        return output;
    }

    private string GetNextUrl(IDataObject urlParameters = null)
    {
        // With the cursor carried in the body, every later page reuses the previous URL and only
        // the body changes.
        if (!IsFirstPage && Rest.PaginationFields.IsNextParamAddedToBody())
        {
            return PreviousUrl;
        }

        // url in next page response
        if (Rest?.PaginationFields?.RestPaginationPattern is RestPaginationPattern.NextUrl && !IsFirstPage)
        {
            return ProcessIncomingNextUrl(urlParameters);
        }

        // The loop check runs before IsFirstPage is cleared; for example, a page parameter that
        // never advances rebuilds the same URL on the second call and throws.
        CheckPaginationLoop(urlParameters);

        IsFirstPage = false;

        PreviousUrl = BuildUrl(urlParameters);

        return PreviousUrl;
    }

    private void CheckPaginationLoop(IDataObject urlParameters)
    {
        // Cursor pagination is exempt because the cursor can change while the URL stays the same.
        if (Rest.PaginationFields.RestPaginationPattern == RestPaginationPattern.Cursor)
        {
            return;
        }

        var url = BuildUrl(urlParameters);

        if (PreviousUrl == url)
        {
            var cpEx = new TransferException(Localizable.Messages.PaginationEndlessLoop.Text);

            throw cpEx;
        }

        PreviousUrl = url;
    }

    private string ProcessIncomingNextUrl(IDataObject urlParameters)
    {
        var nextUrl = Rest.PaginationFields.GetNextPageUrl();

        if (RestApiHelper.IsValidUrl(nextUrl))
        {
            // An absolute next URL is reduced to a resource relative to the item's base URL.
            return RestApiHelper.ExtractResourceWithoutBaseUrl(Rest.BaseUrl, nextUrl);
        }

        try
        {
            // A relative next URL is treated as a query string, and its values are merged into the
            // URL built from the current parameters.
            var (_, receivedParameters) = SplitQueryParameters(nextUrl);
            var baseUrl = BuildUrl(urlParameters);
            var mergedUrl = Merge(baseUrl, receivedParameters);

            return mergedUrl;
        }
        catch (Exception ex)
        {
            throw new TransferException(Localizable.Messages.TheNextUrlRecievedIsInvalid.Text, ex);
        }
    }

    private string Merge(string resource, Dictionary<string, string> receivedParameters)
    {
        var (path, defaultParameters) = SplitQueryParameters(resource);

        foreach (var item in defaultParameters)
        {
            // Values received in the next URL win; defaults are added only for keys the server did
            // not send.
            if (!receivedParameters.ContainsKey(item.Key))
            {
                receivedParameters.Add(item.Key, item.Value);
            }
        }

        return MakeUrlFromParameters(path, receivedParameters);
    }

    private string MakeUrlFromParameters(string path, Dictionary<string, string> parameters)
    {
        var queryParametersStarted = true;
        var url = path;

        foreach (var parameter in parameters)
        {
            // The first parameter is joined with "?" and the rest with "&", for example path
            // "/items" with page=2 and size=10 gives "/items?page=2&size=10"; the values are not
            // encoded.
            var append = queryParametersStarted ? "?" : "&";
            queryParametersStarted = false;
            url = $"{url}{append}{parameter.Key}={parameter.Value}";
        }

        return url ?? "";
    }

    private (string path, Dictionary<string, string> parameters) SplitQueryParameters(string queryParameterString)
    {
        if (string.IsNullOrWhiteSpace(queryParameterString))
        {
            // An empty string falls back to the item's base URL with no parameters.
            return (path: Rest.BaseUrl, parameters: new Dictionary<string, string>());
        }

        var queryParameterArray = queryParameterString.Split('?');

        if (queryParameterArray.Length == 1)
        {
            // A string without "?" is taken as a path with no parameters.
            return (path: queryParameterArray[0], parameters: new Dictionary<string, string>());
        }

        var baseUrl = queryParameterArray.Length > 1 ? queryParameterArray[0] : string.Empty;
        var urlParameters = queryParameterArray.Length > 1 ? queryParameterArray[1] : queryParameterArray[0];

        if (!urlParameters.Contains('='))
        {
            // A query part without any "=" is rejected; when called from ProcessIncomingNextUrl
            // this is wrapped in a TransferException.
            throw new CPException(Localizable.Messages.InvalidQueryString.Text);
        }

        // A duplicate key makes ToDictionary throw, and a pair without "=" fails when v[1] is
        // read, for example "a=1&b".
        var parameters = urlParameters.Split('&')
            .Select(p => p.Split('='))
            .ToDictionary(k => k[0], v => v[1]);

        return (path: baseUrl, parameters);
    }

    private string BuildUrl(IDataObject urlParameters = null)
    {
        //get default urlParameters and add them to object supllied as parameter
        var requiredUrlParameters = Rest.GetDefaultParameterValuesObject();

        for (var index = 0; index < requiredUrlParameters.Meta.Elements.Count; index++)
        {
            var meta = requiredUrlParameters.Meta.GetElementAt(index);
            var name = meta.Name;

            Rest.Parameters.Fields.TryGet(name, out var field);

            // Pagination fields may set the page parameter themselves; only when they return false
            // is the incoming value used, and a value that converts to null keeps the default.
            if (Rest?.PaginationFields.UpdatePageParameterValue(requiredUrlParameters, name) == false)
            {
                var index2 = urlParameters?.Meta?.GetElementIndex(name);

                if (index2 >= 0)
                {
                    var incomingValue = urlParameters.GetValue((int)index2);
                    var convertedIncomingValue = incomingValue.TryConvert(field);

                    if (convertedIncomingValue != null)
                    {
                        requiredUrlParameters.SetValue(index, convertedIncomingValue);
                    }
                }
            }
        }

        try
        {
            var resourceUrl = Rest.GetResolvedResource(requiredUrlParameters);
            return resourceUrl;
        }
        catch (RestParameterException paraEx)
        {
            // Parameter errors propagate as they are, while any other failure is wrapped with the
            // base URL and parsed resource.
            throw paraEx;
        }
        catch (Exception ex)
        {
            throw new CPException("The URL " + Rest.BaseUrl + Rest.ParsedResource + " is Invalid.", ex);
        }
    }

    private void UpdateNextPageOrItem(RecordObject obj, ResponseContent responseContent)
    {
        // A response with no data ends pagination without counting a page.
        if (obj == null)
        {
            _Eof = true;

            return;
        }

        // The page counter advances before the next URL is read from the response, and the
        // finished check then sees the updated count.
        Rest.PaginationFields.IncrementPageRequested();
        Rest.UpdateNextUrl(obj, responseContent);

        if (Rest.PaginationFields.AreIterationsFinished())
        {
            _Eof = true;

            return;
        }

        _Eof = false;
    }
}
