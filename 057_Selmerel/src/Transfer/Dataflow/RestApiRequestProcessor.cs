/*
 * Runs the HTTP calls for one REST dataflow item and wraps each response in an output record,
 * following pagination until it ends. The constructor works out the output and parameter slots
 * and, for the exact base item type, merges the shared connection's settings into the item.
 * OnInitialize then builds the RestSharp client. There are three ways to call it: ReadNext fetches
 * one page per call, ProcessSetRequest lazily yields every page for one input, and
 * ProcessSingleRequest makes exactly one call. All three resolve a resource through GetNextUrl and
 * fetch it through ProcessRequest and GetData. The fields IsFirstPage, PreviousUrl and _Eof carry
 * the paging state between calls.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Rest;
using Selmerel.Transfer.Server;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace  Selmerel.Transfer.Dataflow
{
    internal class RestApiRequestProcessor : ProcessorBase
    {
        /// <summary>
        /// Item definition that drives every request; SetConnection writes auth info, extra
        /// parameters, base URL, timeout and certificate settings into it.
        /// </summary>
        protected readonly DataflowItemDataRestOpenApi Rest;
        /// <summary>
        /// Null until OnInitialize runs; ProcessIncomingNextUrl may later replace its base URL, and
        /// that change stays in place for the requests that follow.
        /// </summary>
        private RestClient Client;
        /// <summary>
        /// Position of the "Output" child in the display layout; used only when the outbound layout
        /// has more than one child, otherwise slot 0 is used.
        /// </summary>
        private readonly int OutputIndex;
        /// <summary>
        /// Set to -1 when there is no inbound layout or it has no parameter child, in which case
        /// GetParameters yields null.
        /// </summary>
        private readonly int ParameterIndex;
        /// <summary>
        /// Set by an empty response, finished pagination or a cached (ETag) response; ReadNext
        /// returns null once it is set, until ProcessSetRequest clears it.
        /// </summary>
        protected bool _Eof;
        /// <summary>
        /// A direct cast: a host of another type throws on access, while a null host gives null,
        /// which callers step over with "?.".
        /// </summary>
        private static Server.TransferServer Host => (Server.TransferServer)Selmerel.Core.JaldaLinContext.Host;

        /// <summary>
        /// Last resource built; CheckPaginationLoop compares against it, and it is resent when the
        /// next-page value travels in the body.
        /// </summary>
        private string PreviousUrl { get; set; }
        private bool IsFirstPage = true;

        public RestApiRequestProcessor(DataflowItemDataRestOpenApi rest, IFlowRuntimeContext context)
            : base(rest.Name)
        {
            Context = context;
            Rest = rest;
            OutputIndex = Rest.DisplayMeta.GetReferencedIndex("Output");
            var input = Rest.InboundMeta?.GetReferencedAt(0);

            // Only the exact base type pulls in a shared connection and reads its parameters from
            // the "Parameters" child; derived item types use the "UrlParameters" child and keep
            // their own connection settings.
            if (rest.GetType() == typeof(DataflowItemDataRestOpenApi))
            {
                ParameterIndex = input?.GetReferencedIndex("Parameters") ?? -1;
                SetConnection(rest);
                return;
            }

            ParameterIndex = input?.GetReferencedIndex("UrlParameters") ?? -1;
        }

        /// <summary>
        /// Throws TransferException when the item names no shared connection or the named
        /// connection has no connect info.
        /// </summary>
        private void SetConnection(DataflowItemDataRestOpenApi rest)
        {
            if (string.IsNullOrEmpty(rest.SharedConnectionName))
            {
                throw new TransferException(string.Format(Localizable.Messages.NoShareConnectionFoundP0.Text, rest.Name));
            }

            var sharedConnection = Context.DocumentContext.RestApiConnections[rest.SharedConnectionName];

            if (sharedConnection?.ApiConnectInfo == null)
            {
                throw new TransferException(string.Format(Localizable.Messages.NoShareConnectionFoundP0.Text, rest.Name));
            }

            rest.AuthInfo = sharedConnection.ApiConnectInfo.AuthenticationInfo;

            if (sharedConnection.ApiConnectInfo.Parameters != null)
            {
                foreach (RestParameterProperties parameter in sharedConnection.ApiConnectInfo.Parameters)
                {
                    // The item's own parameters win: a connection parameter is added only if no
                    // item parameter has the same name and location. For example, a connection
                    // Header "key" is skipped when the item already has a Header "key", but is
                    // added when the item only has a Url "key".
                    if (!rest.RestParameters.Any(x => x.Name == parameter.Name && x.ParameterType == parameter.ParameterType))
                    {
                        rest.RestParameters.Add(parameter);
                    }
                }
            }

            // Only Url-located parameters are substituted into the base URL; other locations are
            // left for request building.
            rest.BaseUrl = RestApiHelper.GetUrlParametersFromApiBaseUrl(rest.BaseUrl, rest.RestParameters.Where(x => x.ParameterType == RestParameterLocationType.Url));
            rest.TimeoutMilliseconds = sharedConnection.ApiConnectInfo.Timeout;
            rest.AddClientCertificates = sharedConnection.ApiConnectInfo.AddClientCertificates;
        }

        protected override void OnInitialize()
        {
            // Must run before any request, because GetData hands this client to the request
            // context.
            Client = Rest.CreateClient(Context);
        }

        /// <summary>
        /// Pull-style read used when the item acts as a source: each call requests the next page
        /// without URL parameters. A failure is reported through UnhandledException and also
        /// returns null, but it does not set _Eof.
        /// </summary>
        public RecordObject ReadNext()
        {
            if (_Eof)
            {
                return null;
            }

            try
            {
                var nextUrl = GetNextUrl();
                var item = ProcessRequest(nextUrl);

                if (item == null)
                {
                    _Eof = true;
                }

                return item;
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);

                return null;
            }
        }

        /// <summary>
        /// An iterator, so nothing here runs, not even the state resets, until the caller starts
        /// enumerating.
        /// </summary>
        internal IEnumerable<RecordObject> ProcessSetRequest(IDataObject mapped)
        {
            RecordObject input = null;
            RecordObject urlParameters = null;
            IsFirstPage = true;
            PreviousUrl = null;

            if (mapped == null)
            {
                // Source mode: with no mapped record, the input and URL parameters are built from
                // defaults.
                ProcessAsSource(ref input, ref urlParameters);
            }
            else
            {
                input = GetInput(mapped);
                urlParameters = GetParameters(input);
            }

            // Cleared only after the inputs are resolved; the loop below keeps requesting while
            // results arrive, the method supports pagination and no page has set _Eof.
            _Eof = false;

            RecordObject returnVal;
            do
            {
                var nextUrl = GetNextUrl(urlParameters);
                returnVal = ProcessRequest(nextUrl, input);

                if (returnVal != null)
                {
                    yield return returnVal;
                }
            }
            while (returnVal != null && (Rest.RestMethod.SupportsPagination()) && !_Eof);
        }

        /// <summary>
        /// Leaves both outputs null when required parameter values are missing and the inbound maps
        /// are not bound to defaults. Otherwise it builds a default inbound record. For GET it
        /// creates an empty URL-parameter record and stops; for other methods it fills an empty
        /// first child with a default input-layout record.
        /// </summary>
        private void ProcessAsSource(ref RecordObject input, ref RecordObject urlParameters)
        {
            if (Rest == null || Rest.AreValuesMissingForRequiredParameters().anyMissingValues)
            {
                if (!Rest.AreInboundMapsBoundToDefaultValues())
                {
                    return;
                }
            }

            if (Rest.InboundMeta != null && Rest.InboundMeta.Referenced != null && Rest.InboundMeta.Referenced.Count > 0)
            {
                input = new RecordObject(Rest.InboundMeta.Referenced[0] as IMetaObject);
                input.BuildDefaultObject();
            }

            if (Rest.RestMethod == RestMethod.Get)
            {
                urlParameters = new RecordObject(Rest.ParameterMeta);
                return;
            }
            if (input?.Referenced?.Count() > 0 && input.Referenced[0] == null && Rest.InputLayout.Referenced.Count > 0)
            {
                input.Referenced[0] = new RecordObject(Rest.InputLayout.Referenced[0]);
                (input.Referenced[0] as RecordObject).BuildDefaultObject();
            }
        }

        /// <summary>
        /// Makes one call with no paging loop. The body is chosen as follows: if headers are
        /// defined, the whole input record is sent; if an input layout is needed and there are no
        /// headers, only its first child is sent; otherwise no body is sent.
        /// </summary>
        internal RecordObject ProcessSingleRequest(RecordObject mapped)
        {
            var input = mapped == null ? null : GetInput(mapped);
            IsFirstPage = true;
            PreviousUrl = null;

            RecordObject body;
            var hasHeaders = Rest.HeaderNames?.Length > 0;

            if (Rest.NeedsInputLayout && !hasHeaders)
            {
                body = (RecordObject)input?.GetReferenced(0);
            }
            else if (hasHeaders)
            {
                body = input;
            }
            else
            {
                body = null;
            }

            RecordObject parameters = input == null ? null : GetParameters(input);

            var nextUrl = GetNextUrl(parameters);

            return ProcessRequest(nextUrl, body);
        }

        private RecordObject GetInput(IDataObject mapped)
        {
            // Returns null when the mapped record has no first child.
            return (RecordObject)mapped.GetReferencedOrNull(0);
        }

        private RecordObject GetParameters(IDataObject input)
        {
            return ParameterIndex < 0 ? null : input?.GetReferenced(ParameterIndex) as RecordObject;
        }

        /// <summary>
        /// Places the parsed record into a cached outbound root. For example, with three outbound
        /// children and OutputIndex 2 it goes into slot 2; with a single child it goes into slot 0.
        /// </summary>
        internal RecordObject ProcessRequest(string resource, RecordObject input = null)
        {
            var parsedData = GetData(resource, input);
            if (parsedData == null)
            {
                return null;
            }

            var toReturn = Context.GetFromCacheOrCreate(Rest.OutboundMeta);
            var index = Rest.OutboundMeta.Referenced.Count > 1 ? OutputIndex : 0;
            toReturn.SetReferenced(parsedData, index);
            return toReturn;
        }

        /// <summary>
        /// Does nothing unless ETags are enabled; otherwise it stores the finished record under the
        /// context's ETag key together with the response's ETag.
        /// </summary>
        private void Deposit(RecordObject output, RestApiContext context)
        {
            if (!Rest.EnableEtags)
            {
                return;
            }

            var key = context.ETagKey;
            var cachedItem = new ETagCachedItem(context.ResponseContent.ETag, output);

            Host?.EtagCache?.Deposit(key, cachedItem);
            Context?.TraceWriter?.WriteJobTrace(string.Format(Localizable.Strings.CachingResponse, Rest.Name), TraceSeverity.Info, TraceEvent.LogInformation);
        }

        private RecordObject GetData(string resource, RecordObject input)
        {
            // The invoker is disposed after each call. A null ResponseContent yields null, which
            // ends paging in every caller.
            var context = Rest.CreateRestApiContext(Client, resource, input);
            using (var consumer = Selmerel.DataTransfer.REST.RestApiInvokerFactory.GetInstance(Context.Host, Rest, Context))
            {
                consumer.InvokeAndProcessRestCall(context);

                if (context.ResponseContent == null)
                {
                    return null;
                }

                return consumer.IsEtagResponse(context) ? GetCachedData(context) : GetDataObject(context);
            }
        }

        /// <summary>
        /// Every cached response ends paging: the finally block sets _Eof even if the cache lookup
        /// throws.
        /// </summary>
        private RecordObject GetCachedData(RestApiContext context)
        {
            try
            {
                var key = context.ETagKey;
                var data = Host?.EtagCache?.GetData(key, Context);

                SetCachedFlag(data);

                return data;
            }

            finally
            {
                _Eof = true;
            }
        }

        /// <summary>
        /// Marks the ResponseInfo child as served from cache; records without that child are left
        /// as they are.
        /// </summary>
        private void SetCachedFlag(RecordObject data)
        {
            if (data == null)
            {
                return;
            }

            var response = (RecordObject)data.GetReferencedOrNull(RestConstants.STR_ResponseInfo);

            if (response == null)
            {
                return;
            }

            response.SetValueSafe(RestConstants.IsCachedResponse, true);
        }

        /// <summary>
        /// Updates the paging state first, then builds the record with response info in slot 0 and
        /// the parsed body in slot 1 when there is one. A response error becomes a message on the
        /// record with code -99 instead of an exception, and the record is then offered to the ETag
        /// cache.
        /// </summary>
        private RecordObject GetDataObject(RestApiContext context)
        {
            var dataObject = context.ResponseContent.GetDataObject();
            context.ResponseContent.GetHeaders();

            UpdateNextPageOrItem(dataObject, context.ResponseContent);

            var index = Rest.OutboundMeta.Referenced.Count > 1 ? OutputIndex : 0;
            var toReturn = Context.GetFromCacheOrCreate(Rest.OutboundMeta.GetReferencedAt(index));
            toReturn.SetReferenced(context.ResponseContent.ResponseInfo, 0);

            if (dataObject != null)
            {
                toReturn.SetReferenced(dataObject, 1);
            }

            if (context.ResponseContent.HasError)
            {
                LogMessageInfo message = new LogMessageInfo(-99, null, context.ResponseContent.ErrorMessage, Name)
                {
                    MessageType = LogMessageType.Error
                };
                toReturn.Messages.Add(message);
            }

            Deposit(toReturn, context);

            return toReturn;
        }

        /// <summary>
        /// Takes one of three paths. After the first page, if the next-page value goes in the body,
        /// the previous URL is resent unchanged. If the pattern is NextUrl, the server-supplied URL
        /// is used. Otherwise the URL is rebuilt from the parameters, checked for a repeat loop,
        /// and the first-page flag is cleared.
        /// </summary>
        private string GetNextUrl(IDataObject urlParameters = null)
        {
            if (!IsFirstPage && Rest.PaginationFields.IsNextParamAddedToBody())
            {
                return PreviousUrl;
            }

            if (Rest?.PaginationFields?.RestPaginationPattern == Selmerel.Core.RestPaginationPattern.NextUrl && !IsFirstPage)
            {
                return ProcessIncomingNextUrl(urlParameters);
            }

            CheckPaginationLoop(urlParameters);

            IsFirstPage = false;

            PreviousUrl = BuildUrl(urlParameters);

            return PreviousUrl;
        }

        /// <summary>
        /// Two pages resolving to the same URL mean the paging state is stuck, so this throws
        /// instead of requesting forever. Cursor paging may legitimately repeat a URL and is
        /// exempt.
        /// </summary>
        private void CheckPaginationLoop(IDataObject urlParameters)
        {
            if (Rest.PaginationFields.RestPaginationPattern == Selmerel.Core.RestPaginationPattern.Cursor)
            {
                return;
            }

            var url = BuildUrl(urlParameters);

            // For example, offset paging whose page parameter does not advance builds the same
            // "items?offset=0" twice and stops here; on the first page PreviousUrl is null, so no
            // throw occurs.
            if (PreviousUrl == url)
            {
                throw new TransferException(Localizable.Messages.PaginationEndlessLoop.Text);
            }

            PreviousUrl = url;
        }

        /// <summary>
        /// An absolute next URL moves the client's base URL and returns the text after the first
        /// baseUrl.Length characters as the resource. A relative value has its query merged over
        /// the locally built URL, and any failure is wrapped in TransferException.
        /// </summary>
        private string ProcessIncomingNextUrl(IDataObject urlParameters)
        {
            var nextPageUrl = Rest.PaginationFields.GetNextPageUrl();

            if (RestApiHelper.IsValidUrl(nextPageUrl))
            {
                var baseUrl = RestApiHelper.ExtractBaseUrl(nextPageUrl);
                Client.Options.BaseUrl = new Uri(baseUrl);

                return nextPageUrl[baseUrl.Length..];
            }

            try
            {
                var (url, parameters) = SplitQueryParameters(nextPageUrl);
                return Merge(BuildUrl(urlParameters), parameters);
            }
            catch (Exception ex)
            {
                throw new TransferException(Localizable.Messages.TheNextUrlRecievedIsInvalid.Text, ex);
            }
        }

        /// <summary>
        /// Received parameters take precedence, and local ones fill in only the keys that are
        /// missing. For example, received {page=3} merged with "items?page=1&amp;size=50" gives
        /// {page=3,size=50} and then "items?page=3&amp;size=50", following the dictionary's
        /// enumeration order.
        /// </summary>
        private string Merge(string resource, Dictionary<string, string> receivedParameters)
        {
            var (url, parameters) = SplitQueryParameters(resource);

            foreach (var parameter in parameters)
            {
                if (!receivedParameters.ContainsKey(parameter.Key))
                {
                    receivedParameters.Add(parameter.Key, parameter.Value);
                }
            }

            return MakeUrlFromParameters(url, receivedParameters);
        }

        /// <summary>
        /// Keys and values are appended exactly as they are, without escaping; a null path with no
        /// parameters yields "".
        /// </summary>
        private string MakeUrlFromParameters(string path, Dictionary<string, string> parameters)
        {
            var isFirstParameter = true;
            var toReturn = path;

            foreach (var parameter in parameters)
            {
                var del = isFirstParameter ? "?" : "&";
                isFirstParameter = false;

                toReturn = $"{toReturn}{del}{parameter.Key}={parameter.Value}";
            }

            return toReturn ?? "";
        }

        /// <summary>
        /// Text with no '?' comes back whole as the path with an empty dictionary, and a query
        /// without any '=' throws CPException. Each pair is split at its first '=', so
        /// "a?x=1&amp;y=b=c" gives path "a" and {x:"1", y:"b=c"}. A duplicate key or a pair without
        /// '=' throws from the LINQ step.
        /// </summary>
        private (string, Dictionary<string, string>) SplitQueryParameters(string queryParameterString)
        {
            var pair = queryParameterString.Split('?');

            if (pair.Length == 1)
            {
                return (pair[0], new Dictionary<string, string>());
            }

            var path = pair.Length > 1 ? pair[0] : string.Empty;
            var queryParameters = pair.Length > 1 ? pair[1] : pair[0];

            if (!queryParameters.Contains('='))
            {
                throw new CPException(Localizable.Messages.InvalidQueryString.Text);
            }

            var pairs = queryParameters.Split('&')
                .Select(p => p.Split('=', 2))
                .ToDictionary(k => k[0], v => v[1]);

            return (path, pairs);
        }

        /// <summary>
        /// Starts from the item's default parameter values. Each element that pagination does not
        /// claim is overwritten by the same-named incoming value after format conversion; a null
        /// conversion keeps the default. The result is then resolved into a resource string.
        /// </summary>
        private string BuildUrl(IDataObject urlParameters = null)
        {
            var defaultParameterValuesObject = Rest.GetDefaultParameterValuesObject();

            for (int i = 0; i < defaultParameterValuesObject.Meta.Elements.Count; i++)
            {
                var name = defaultParameterValuesObject.Meta.GetElementAt(i).Name;
                Rest.Parameters.Fields.TryGet(name, out var layout);

                if (Rest?.PaginationFields.UpdatePageParameterValue(defaultParameterValuesObject, name) == false)
                {
                    var fromIndex = urlParameters?.Meta.GetElementIndex(name);

                    // fromIndex is null when there are no URL parameters, and the lifted
                    // comparison is then false.
                    if (fromIndex >= 0)
                    {
                        var converted = RestParametersConverter.TryConvert(urlParameters.GetValue(fromIndex.Value), layout);
                        if (converted != null)
                        {
                            defaultParameterValuesObject.SetValue(i, converted);
                        }
                    }
                }
            }

            try
            {
                return Rest.GetResolvedResource(defaultParameterValuesObject);
            }
            catch (RestParameterException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other resolution failure is reported with the base URL and parsed resource
                // in the message.
                throw new CPException("The URL " + Rest.BaseUrl + Rest.ParsedResource + " is Invalid.", ex);
            }
        }

        /// <summary>
        /// A null body ends paging. Otherwise the page counter advances, the next URL is taken from
        /// the body and response, and paging ends once the configured iterations are done.
        /// </summary>
        private void UpdateNextPageOrItem(RecordObject obj, ResponseContent responseContent)
        {
            if (obj == null)
            {
                _Eof = true;
                return;
            }

            Rest.PaginationFields.IncrementPageRequested();
            Rest.UpdateNextUrl(obj, responseContent);

            if (Rest.PaginationFields.AreIterationsFinished())
            {
                _Eof = true;
            }
        }
    }
}
