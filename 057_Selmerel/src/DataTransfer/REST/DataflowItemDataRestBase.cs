/*
 * Configures and runs HTTP calls for a dataflow step: it holds the connection, authentication,
 * format and timeout settings, builds the step's metadata from its layouts, and executes requests
 * through RestSharp. A call starts with ParseResourceParameters, which turns Resource into
 * ParsedResource and ParameterNames and syncs the Parameters record. GetResolvedResource then
 * fills those placeholders from a record. CreateClient attaches an authenticator, and the core
 * GetResponseContent sends the request and retries through recursion on timeouts or a 401. The
 * Inbound, Outbound and Display metadata are built lazily by the subclass's BuildLayouts, and
 * _DisplayMeta acts as the shared "already built" marker that renames and edits reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Polly.Timeout;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Authenticators.OAuth;
using RestResponse = RestSharp.RestResponse;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// Subclasses supply BuildLayouts and NeedsInputLayout. This class owns request execution,
    /// retry and token refresh, layout building from samples or XSD files, and the static OAuth
    /// 1.0a helpers.
    /// </summary>
    public abstract class DataflowItemDataRestBase : DataflowItemDataWithLayout, ISupportsParallelism, ISupportsLineage
    {
        protected MetaObject _CustomHeaderMeta;
        /// <summary>
        /// Doubles as the built marker: InboundMeta, OutboundMeta and DisplayMeta call BuildLayouts
        /// while this is null, so BuildLayouts must assign it or every access rebuilds.
        /// </summary>
        protected MetaObject _DisplayMeta;
        protected MetaObject _InboundMeta;
        protected MetaObject _OutboundMeta;

        protected MetaObject _ParameterMeta;
        private RestFormatType _InputFormat = RestFormatType.Xml;
        private BaseLayout _InputLayout = new XmlLayout();
        private RestFormatType _OutputFormat = RestFormatType.Xml;
        private BaseLayout _OutputLayout = new XmlLayout();
        private RecordLayout _Parameters = new RecordLayout();
        private RestResponseLayoutOptions _RestResponseOptions;
        /// <summary>
        /// Sent as the per-request timeout and the token-refresh timeout. The default of 5000
        /// matches the 5-second default in _TimeoutSeconds.
        /// </summary>
        public int _TimeoutMilliseconds = 5000;
        /// <summary>
        /// Holds a value only until the TimeoutSeconds setter converts it. After that it reads
        /// null, because the TimeoutMilliseconds setter clears it.
        /// </summary>
        private int? _TimeoutSeconds = 5;

        /// <summary>
        /// Password and UserId are only read for Basic authentication, through their Value, when
        /// GetAuthenticator builds the authenticator.
        /// </summary>
        public EncryptedString Password = new EncryptedString();

        public EncryptedString UserId = new EncryptedString();

        /// <summary>
        /// Reset and recounted by every BuildParameterMeta call. It counts only the elements that
        /// call actually adds, so macros and skipped header fields are not counted.
        /// </summary>
        protected int NonMacroElementCount;

        protected DataflowItemDataRestBase()
        {
            // Points the base class's Layout at the initial parameter record so both names refer
            // to the same object from the start.
            Layout = Parameters;
        }

        /// <summary>
        /// When true and InputLayout has elements, the request body is written from the input
        /// record by AddBody instead of the free-text ContentType/BodyText path.
        /// </summary>
        internal abstract bool NeedsInputLayout { get; }

        /// <summary>
        /// Must fill _InboundMeta, _OutboundMeta and _DisplayMeta. It is invoked lazily from the
        /// three meta properties.
        /// </summary>
        protected abstract void BuildLayouts();

        public RestFormatType RequestFormat { get; set; } = RestFormatType.Json;

        public int DelayBetweenCalls { get; set; } = 100;

        /// <summary>
        /// Milliseconds slept before each retry after a timeout-like failure. It is passed as the
        /// delay argument of the recursive GetResponseContent call.
        /// </summary>
        public int DelayBetweenRetries { get; set; } = 500;

        public FilePath InputLayoutXsdPath { get; set; } = new FilePath();

        public FilePath OutputLayoutXsdPath { get; set; } = new FilePath();

        /// <summary>
        /// Cleared after the first token refresh, so a second 401 from the retried request is not
        /// refreshed again and cannot recurse endlessly.
        /// </summary>
        public bool RefreshTokenIfUnauthorized { get; set; } = true;

        public int DegreeOfParallelism { get; set; } = 1;

        [RefreshProperties(RefreshProperties.All), Browsable(false)]
        public OAuthTokenParam AuthInfo { get; set; }

        /// <summary>
        /// The setter also reassigns the base Layout, keeping the two in sync. Assigning
        /// _Parameters directly would leave Layout pointing at the old record.
        /// </summary>
        public RecordLayout Parameters
        {
            get => _Parameters;
            set
            {
                _Parameters = value;
                Layout = value;
            }
        }

        public virtual AuthenticationMethod AuthenticationMethod { get; set; }

        public string NextPageHeader { get; set; }

        public string NextPageUrl { get; set; }

        /// <summary>
        /// Built on first read through the virtual BuildResponseLayoutOptions, so subclasses can
        /// change the defaults. Assigning null makes the next read rebuild them.
        /// </summary>
        public virtual RestResponseLayoutOptions ResponseLayoutOptions
        {
            get
            {
                if (_RestResponseOptions == null)
                {
                    _RestResponseOptions = BuildResponseLayoutOptions();
                }

                return _RestResponseOptions;
            }
            set => _RestResponseOptions = value;
        }

        /// <summary>
        /// Gets or sets the Meta Object containing information about the Http Response
        /// </summary>
        internal MetaObject ResponseInfoMeta { get; set; }

        [FieldSerialization]
        [ExcludeProperty]
        public string ConsumerKey { get; set; }

        [FieldSerialization]
        [ExcludeProperty]
        public string ConsuerSecret { get; set; }

        /// <summary>
        /// Sent as the OAuth 1.0a token or the OAuth 2 bearer token. It is overwritten by
        /// GetNewAccessToken after a 401 when refresh applies.
        /// </summary>
        [FieldSerialization]
        public string AccessToken { get; set; }

        [FieldSerialization]
        public string TokenUrl { get; set; }

        /// <summary>
        /// Serves as the OAuth 1.0a token secret in GetAuthenticator and as the refresh_token value
        /// in GetNewAccessToken.
        /// </summary>
        [FieldSerialization]
        public string AccessSecret { get; set; }

        [FieldSerialization]
        public string EncodingName { get; set; }

        [FieldSerialization]
        public virtual RestFormatType InputFormat
        {
            get => _InputFormat;
            set
            {
                _InputFormat = value;
                // Swaps in a fresh XmlLayout only when switching to Json or Xml from a non-XML
                // layout. Switching to another format keeps the current layout object.
                InputLayout = GetLayout(InputLayout, value);

                if (InputLayout is XmlLayout xmlLayout)
                {
                    ((XmlLayout) InputLayout).IsJson = InputFormat == RestFormatType.Json;
                }
            }
        }

        public virtual RestMethod RestMethod { get; set; }

        /// <summary>
        /// Mirrors InputFormat: the layout may be replaced through GetLayout, and the JSON flag is
        /// kept in step with the new format.
        /// </summary>
        public virtual RestFormatType OutputFormat
        {
            get => _OutputFormat;
            set
            {
                _OutputFormat = value;
                OutputLayout = GetLayout(OutputLayout, value);

                if (OutputLayout is XmlLayout xmlLayout)
                {
                    ((XmlLayout) OutputLayout).IsJson = value == RestFormatType.Json;
                }
            }
        }

        [FieldSerialization]
        public string Accepts { get; set; }

        /// <summary>
        /// When set, a Content-MD5 header is added to each request, computed from the first request
        /// parameter's value.
        /// </summary>
        [FieldSerialization]
        public bool IncludeMD5 { get; set; }

        [FieldSerialization]
        public virtual RestFormatType ResponseFormat => RestFormatType.Json;

        protected DataflowRuntimeContext Context { get; set; }

        public virtual string BaseUrl { get; set; }

        [FieldSerialization]
        public bool SkipRoot { get; set; }

        public string Resource { get; set; }

        public string Summary { get; set; }

        /// <summary>
        ///     Gets or sets the parsed resource: the parameters are converted to format statements
        /// </summary>
        internal string ParsedResource { get; set; }

        /// <summary>
        ///     The extraction of parameters from the resource url.
        /// </summary>
        internal string[] ParameterNames { get; set; }

        public string[] HeaderNames { get; set; }

        /// <summary>
        /// Acts as a write-through converter. Setting 10 stores 10000 in TimeoutMilliseconds, and
        /// that setter then clears this value, so it reads back null. Setting null leaves the
        /// milliseconds unchanged.
        /// </summary>
        public int? TimeoutSeconds
        {
            get => _TimeoutSeconds;
            set
            {
                _TimeoutSeconds = value;
                if (_TimeoutSeconds.HasValue)
                {
                    TimeoutMilliseconds = value.Value * 1000;
                }
            }
        }

        [FieldSerialization]
        public int TimeoutMilliseconds
        {
            get => _TimeoutMilliseconds;
            set
            {
                _TimeoutMilliseconds = value;
                _TimeoutSeconds = null;
            }
        }

        /// <summary>
        /// Extra attempts after the first on timeout-like failures. With 2, up to three requests go
        /// out, with attempt values 0, 1 and 2.
        /// </summary>
        [FieldSerialization]
        public int NumberOfRetries { get; set; }

        [Browsable(false)]
        public BaseLayout InputLayout
        {
            get
            {
                // The JSON flag is reapplied on every read, so a layout assigned directly through
                // the setter still matches the current InputFormat.
                if (_InputLayout is XmlLayout xmlLayout)
                {
                    xmlLayout.IsJson = InputFormat == RestFormatType.Json;
                }

                return _InputLayout;
            }
            set => _InputLayout = value;
        }

        [Browsable(false)]
        public override IMetaObject InboundMeta
        {
            // All three meta getters share the _DisplayMeta check, so the first read of any of
            // them builds all three.
            get
            {
                if (_DisplayMeta is null)
                {
                    BuildLayouts();
                }

                return _InboundMeta;
            }
        }

        [Browsable(false)]
        public override IMetaObject OutboundMeta
        {
            get
            {
                if (_DisplayMeta is null)
                {
                    BuildLayouts();
                }

                return _OutboundMeta;
            }
        }

        [Browsable(false)]
        public override IMetaObject DisplayMeta
        {
            get
            {
                if (_DisplayMeta is null)
                {
                    BuildLayouts();
                }

                return _DisplayMeta;
            }
        }

        public string InputLayoutSampleXml { get; set; }

        /// <summary>
        /// Always false here. When false, BuildParameterMeta leaves header-located parameters out
        /// of the parameter metadata.
        /// </summary>
        [FieldSerialization]
        public virtual bool IncludeHeaders => false;

        [FieldSerialization]
        public RestInputLayoutBuildingMethod InputLayoutBuildingMethod { get; set; }

        [FieldSerialization]
        public RestOutputLayoutBuildingMethod OutputLayoutBuildingMethod { get; set; }

        [Browsable(false)]
        public BaseLayout OutputLayout
        {
            get
            {
                if (_OutputLayout is XmlLayout xmlLayout)
                {
                    xmlLayout.IsJson = OutputFormat == RestFormatType.Json;
                }

                return _OutputLayout;
            }
            set => _OutputLayout = value;
        }

        public string OutputLayoutSampleXml { get; set; }

        /// <summary>
        /// True only for non-GET methods with Text input. In that case the body is taken from the
        /// ContentType and BodyText values of the input's first referenced record.
        /// </summary>
        internal bool AllowsRequestInput => RestMethod != RestMethod.Get && InputFormat == RestFormatType.Text;

        [FieldSerialization]
        public bool DisplayDiagnosticsInException { get; set; }

        [FieldSerialization]
        public bool IgnoreErrorStatusCode { get; set; }

        /// <summary>
        /// Gets or sets values indicating whether Dataflow should continue on response timeout (after retries).
        /// </summary>
        [FieldSerialization]
        public bool ContinueOnRetryFailure { get; set; }

        /// <summary>
        /// Adds both XSD paths to the base paths, even when they are unset.
        /// </summary>
        public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat(
            new[]
            {
                InputLayoutXsdPath,
                OutputLayoutXsdPath
            });

        /// <summary>
        /// Gets or sets value indicating whether a parallel loop should be used.
        /// </summary>
        [FieldSerialization]
        public bool UseParallelism { get; set; }

        public bool PreserveOrder => false;

        /// <summary>
        /// Gets a value indicating whether unmapped elements of the input layout should be accessible 
        /// on "TransformationInput" scope of a formula.
        /// </summary>
        public bool AllowInputNodesAsMappable => true;

        /// <summary>
        /// Clearing _DisplayMeta forces the next meta read to rebuild the layouts with the edited
        /// settings.
        /// </summary>
        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);
            _DisplayMeta = null;
        }

        /// <summary>
        /// Keeps TimeoutSeconds out of serialization, so only TimeoutMilliseconds is stored.
        /// </summary>
        public bool ShouldSerializeTimeoutSeconds()
        {
            return false;
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            _DisplayMeta = null;
        }

        /// <summary>
        /// Json and Xml both need an XmlLayout, so a non-XML layout is replaced with an empty one
        /// and its fields are lost. Any other format returns the given layout unchanged.
        /// </summary>
        public static BaseLayout GetLayout(BaseLayout layout, RestFormatType format)
        {
            if ((format == RestFormatType.Json || format == RestFormatType.Xml) && layout is not XmlLayout)
            {
                return new XmlLayout();
            }

            return layout;
        }

        /// <summary>
        /// Defaults: the body as text, the response headers and the final URL, but no raw bytes.
        /// </summary>
        protected virtual RestResponseLayoutOptions BuildResponseLayoutOptions()
        {
            return new()
            {
                IncludeContentAsString = true,
                IncludeRawBytes = false,
                IncludeResponseHeaders = true,
                IncludeResponseUrl = true
            };
        }

        /// <summary>
        /// Produces the parameter-facing metadata. Writable elements keep their default values, and
        /// read-only ones are added as read-only. For elements [a macro, writable "id", header
        /// "X-Key"] with IncludeHeaders false, only "id" is added, the count is 1 and the inbound
        /// port is visible.
        /// </summary>
        protected MetaObject BuildParameterMeta(IMetaObject layout, string name)
        {
            NonMacroElementCount = 0;
            MetaObject metaObject = new MetaObject {Name = name};
            bool writableElementAdded = false;

            foreach (IMetaElement element in layout.Elements)
            {
                // Macro-named elements never become mappable parameters.
                if (RestMacros.IsMacro(element.Name))
                {
                    continue;
                }

                var recordField = element as RecordField;

                // Only RecordFields carry a location, so any other element type is never skipped
                // here.
                if (recordField?.ParameterType == RestParameterLocationType.Header && !IncludeHeaders)
                {
                    continue;
                }

                if (element.IsWriteable())
                {
                    metaObject.AddElement(element.Name, element.DataType, recordField?.DefaultValue);
                    writableElementAdded = true;
                }
                else
                {
                    metaObject.AddReadOnlyElement(element.Name, element.DataType);
                }

                NonMacroElementCount++;
            }

            // The inbound port shows only if at least one writable element was added. A layout
            // with only read-only or skipped elements hides it.
            metaObject.InboundPortVisible = writableElementAdded;

            return metaObject;
        }

        /// <summary>
        /// One string element per header name, in array order. That order must match the order of
        /// HeaderNames, because GetResponseContent pairs the names with the header record's values
        /// by index. A null array throws when the foreach starts.
        /// </summary>
        protected MetaObject BuildCustomHeaderMeta(string[] headerNames, string name)
        {
            MetaObject metaObject = new MetaObject {Name = name};

            foreach (string headerName in headerNames)
            {
                metaObject.AddElement(headerName, DataType.String);
            }

            return metaObject;
        }

        /// <summary>
        /// The counterpart of BuildParameterMeta: it keeps header-located RecordFields and any
        /// element that is not a RecordField, and it does not filter macros. The port rule is the
        /// same.
        /// </summary>
        protected MetaObject BuildHeaderParameterMeta(IMetaObject layout, string name)
        {
            MetaObject metaObject = new MetaObject {Name = name};
            bool writableElementAdded = false;

            foreach (IMetaElement element in layout.Elements)
            {
                var recordField = element as RecordField;

                if (recordField is not null && recordField.ParameterType != RestParameterLocationType.Header)
                {
                    continue;
                }

                if (element.IsWriteable())
                {
                    metaObject.AddElement(element.Name, element.DataType, recordField?.DefaultValue);
                    writableElementAdded = true;
                }
                else
                {
                    metaObject.AddReadOnlyElement(element.Name, element.DataType);
                }
            }

            metaObject.InboundPortVisible = writableElementAdded;

            return metaObject;
        }

        private void BuildLayoutFromSampleText(BaseLayout layout, string text)
        {
            // The layout is cleared before the text check, so a blank sample leaves it emptied
            // when the exception is thrown.
            layout.Clear();

            // build layout
            if (string.IsNullOrWhiteSpace(text))
            {
                throw new TransferException("Please enter sample text for building layout.", Name);
            }

            if (layout is XmlLayout xmlLayout)
            {
                xmlLayout.BuildFromXmlSample(text);
            }
            else
            {
                BuildNameValueLayout(text, layout as RecordLayout);
            }
        }

        private void BuildNameValueLayout(string text, RecordLayout layout)
        {
            NameValueParser.BuildLayout(text, layout, NameValueParserOptions.HttpOptions);
        }

        /// <summary>
        /// Clears the layout first. An empty path returns without error and leaves an empty layout,
        /// and any other path requires an XmlLayout.
        /// </summary>
        private void BuildLayoutFromXsd(BaseLayout xmlLayout, string xsdFilePath)
        {
            xmlLayout.Clear();
            if (!string.IsNullOrEmpty(xsdFilePath))
            {
                ((XmlLayout) xmlLayout).BuildMetaObjectFromFile(xsdFilePath);
            }
        }

        /// <summary>
        /// First OAuth 1.0a step: it POSTs to requestEndpoint signed with HMAC-SHA1 using only the
        /// consumer credentials.
        /// </summary>
        public static NameValueCollection GetRequestToken(string baseUrl, string requestEndpoint, string consumerKey,
            string consumerSecret)
        {
            var restClient = new RestClient(baseUrl)
            {
                Authenticator =
                    OAuth1Authenticator.ForRequestToken(consumerKey, consumerSecret,
                        OAuthSignatureMethod.HmacSha1)
            };

            var request = new RestRequest(requestEndpoint, RestSharp.Method.Post);

            RestResponse response = restClient.Execute(request);

            // Any status other than 200 aborts here with a TransferException.
            CheckAndThrow(response, "Error getting request token");

            // The response body is form-encoded, so a body like oauth_token=a&oauth_token_secret=b
            // yields two named entries.
            var result = ParseQueryString(response.Content);

            return result;
        }

        /// <summary>
        /// Only 200 counts as success. The message uses the body when no transport exception
        /// occurred, and the exception's message otherwise.
        /// </summary>
        private static void CheckAndThrow(RestResponse response, string baseErrorMessage)
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return;
            }

            var errorResponse = response.ErrorException == null ? response.Content : response.ErrorMessage;

            throw new TransferException($"{baseErrorMessage}: {errorResponse}");
        }

        public static NameValueCollection GetAccessToken(string baseUrl, string accessEndpoint, string consumerKey,
            string consumerSecret, string requestToken, string requestTokenSecret, string verifierCode = null)
        {
            var restClient = new RestClient(baseUrl);
            // A blank verifier selects the overload without it. Otherwise the verifier is signed
            // into the access-token exchange.
            if (string.IsNullOrWhiteSpace(verifierCode))
            {
                restClient.Authenticator = OAuth1Authenticator.ForAccessToken(consumerKey, consumerSecret, requestToken,
                    requestTokenSecret);
            }
            else
            {
                restClient.Authenticator = OAuth1Authenticator.ForAccessToken(consumerKey, consumerSecret, requestToken,
                    requestTokenSecret, verifierCode);
            }

            var request = new RestRequest(accessEndpoint, RestSharp.Method.Post);

            RestResponse response = restClient.Execute(request);

            CheckAndThrow(response, "Error getting access token");

            var result = ParseQueryString(response.Content);

            return result;
        }

        /// <summary>
        /// Builds the user authorization URL without sending anything. The token goes in under the
        /// caller's parameter name, along with a fixed oauth_callback value.
        /// </summary>
        public static string GetLoginUrl(string baseUrl, string authorizeEndpoint, string consumerKey,
            string consumerSecret, string oauthTokenParamName, string oauth_token)
        {
            if (string.IsNullOrEmpty(oauth_token))
            {
                throw new ArgumentNullException(nameof(oauth_token));
            }

            // An absolute endpoint is used as is. A relative one is combined with baseUrl.
            var restClient = IsAbsoluteUrl(authorizeEndpoint) ? new RestClient() : new RestClient(baseUrl);
            // UrlOrPostParameters makes the OAuth parameters part of the built URI rather than a
            // header, so BuildUri returns them in the query.
            restClient.Authenticator = OAuth1Authenticator.ForRequestToken(consumerKey, consumerSecret);
            ((OAuth1Authenticator) restClient.Authenticator).ParameterHandling =
                OAuthParameterHandling.UrlOrPostParameters;
            var request = new RestRequest(authorizeEndpoint);
            request.AddParameter(oauthTokenParamName, oauth_token);
            request.AddParameter("oauth_callback", "http://www.oauth-callback.example");
            var uri = restClient.BuildUri(request);

            return uri.ToString();
        }

        private static bool IsAbsoluteUrl(string url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out _);
        }

        public static NameValueCollection ParseQueryString(string url)
        {
            return HttpUtility.ParseQueryString(url);
        }

        /// <summary>
        /// Returns true when there are no inbound fields, or when every MetaElement field has a
        /// non-empty default. It stops at the first field without one, and objects that are not
        /// MetaElements are ignored.
        /// </summary>
        public bool AreInboundMapsBoundToDefaultValues()
        {
            bool defaultValuesSet = true;

            var allFields = InboundMeta?.GetAllFields();
            if (allFields is null || allFields.Count <= 0)
            {
                return true;
            }

            foreach (object obj in allFields)
            {
                if (obj is MetaElement metaElement && string.IsNullOrEmpty(metaElement.DefaultValue))
                {
                    defaultValuesSet = false;
                    break;
                }
            }

            return defaultValuesSet;
        }

        /// <summary>
        /// The build method selects the source: a live request, an XSD file, or the sample text. A
        /// TransferException passes through as is, and any other exception is wrapped with the step
        /// name.
        /// </summary>
        public void BuildOutboundLayout()
        {
            try
            {
                if (OutputLayoutBuildingMethod == RestOutputLayoutBuildingMethod.RunRequest)
                {
                    RunRequestAndBuildLayout(OutputLayout);
                }
                else if (OutputLayoutBuildingMethod == RestOutputLayoutBuildingMethod.FromXsd)
                {
                    BuildLayoutFromXsd(OutputLayout, OutputLayoutXsdPath.UncPath);
                }
                else
                {
                    BuildLayoutFromSampleText(OutputLayout, OutputLayoutSampleXml);
                }
            }
            catch (TransferException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TransferException(ex.Message, ex, Name);
            }

            // Runs only after a successful build, because any exception above leaves this method
            // first.
            ResponseInfoMeta = ResponseMetaHandler.BuildMetaObject(ResponseLayoutOptions, false, true);
        }

        /// <summary>
        /// With any method other than FromXsd the sample text is used. Every exception, including a
        /// TransferException, is wrapped with the step name.
        /// </summary>
        public void BuildInboundLayout()
        {
            try
            {
                if (InputLayoutBuildingMethod == RestInputLayoutBuildingMethod.FromXsd)
                {
                    BuildLayoutFromXsd(InputLayout, InputLayoutXsdPath.UncPath);
                }
                else
                {
                    BuildLayoutFromSampleText(InputLayout, InputLayoutSampleXml);
                }
            }
            catch (Exception ex)
            {
                throw new TransferException(ex.Message, ex, Name);
            }
        }

        /// <summary>
        /// Calls the service with the parameters' default values and builds the output layout from
        /// the response body.
        /// </summary>
        private void RunRequestAndBuildLayout(BaseLayout xmlLayout)
        {
            var response = GetResponseContent();

            if (response == null)
            {
                throw new TransferException("Received empty response content from service.", Name);
            }

            // A CSV response returns without touching the layout, so the layout keeps its previous
            // fields.
            if (response.ContentType == "text/csv")
                return;

            if (response == null || response.IsEmptyOutput)
            {
                throw new TransferException("Received empty response content from service.", Name);
            }

            ((XmlLayout) OutputLayout).IsJson = OutputFormat == RestFormatType.Json;
            // The body becomes the sample, and the JSON flag set above decides how it is parsed.
            BuildLayoutFromSampleText(OutputLayout, response.Content);
        }

        /// <summary>
        /// Resolves the URL from default parameter values. A blank result stops before any client
        /// is created.
        /// </summary>
        private ResponseContent GetResponseContent()
        {
            var resolvedResource = GetResolvedResource();

            if (string.IsNullOrWhiteSpace(resolvedResource))
            {
                throw new TransferException("Resource Url must be provided.");
            }

            return GetResponseContent(resolvedResource);
        }

        /// <summary>
        /// With no parameter fields, the parsed resource is used literally. Otherwise each
        /// ParameterNames entry is read from obj in order, so ParsedResource "/users/{0}" with id
        /// 42 becomes "/users/42".
        /// </summary>
        internal virtual string GetResolvedResource(IDataObject obj)
        {
            if (Layout.Fields.Count == 0)
                return ParsedResource;

            object[] parameters = new object[ParameterNames.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                parameters[i] = obj.GetValue(ParameterNames[i]);
            }

            return string.Format(ParsedResource, parameters);
        }

        /// <summary>
        /// Creates a fresh client with the current BaseUrl and authenticator for each call.
        /// </summary>
        private ResponseContent GetResponseContent(string resolvedResource, RecordObject input = null)
        {
            var client = CreateClient();
            return GetResponseContent(client, resolvedResource, input);
        }

        protected virtual void AddDefaultHeaders(RestRequest request)
        {
        }

        /// <summary>
        /// Sends one request and handles its outcome. Retries on timeouts and 401s call this method
        /// again with the same client. The attempt value counts timeout retries, and delay is slept
        /// before sending.
        /// </summary>
        internal virtual ResponseContent GetResponseContent(RestClient client, string resolvedResource,
            RecordObject input = null, int attempt = 0, int delay = 0)
        {
            // A canceled run returns null instead of sending. Callers such as
            // RunRequestAndBuildLayout then treat the response as empty.
            var cancellationToken = Context?.CancellationToken;
            if (cancellationToken?.IsCancellationRequested == true)
            {
                return null;
            }

            // Zero on first calls and after a token refresh, and DelayBetweenRetries on timeout
            // retries.
            if (delay > 0)
            {
                Thread.Sleep(delay);
            }

            // The verb comes from RestMethod, and the declared body format follows InputFormat,
            // with anything other than Json treated as XML.
            var request = new RestRequest(resolvedResource, RestMethod.GetMethod())
            {
                Timeout = TimeoutMilliseconds,
                RequestFormat =
                    InputFormat == RestFormatType.Json
                        ? DataFormat.Json
                        : DataFormat.Xml
            };

            if (NeedsInputLayout && !InputLayout.Meta.IsEmpty())
            {
                AddBody(input, request);
            }
            else if (AllowsRequestInput && input is not null)
            {
                // The first referenced record must provide ContentType and BodyText. If either is
                // null, no body is added.
                var contentTypeName = (string) input.Referenced[0].GetValue("ContentType");
                var bodyTextValue = (string) input.Referenced[0].GetValue("BodyText");
                if (contentTypeName is not null && bodyTextValue is not null)
                {
                    request.AddParameter(new BodyParameter(contentTypeName, bodyTextValue, contentTypeName, DataFormat.None));
                }
            }

            // Ensures an Accept header is always sent, even when none is configured.
            if (string.IsNullOrWhiteSpace(Accepts)) Accepts = "*/*";
            if (!string.IsNullOrWhiteSpace(Accepts))
            {
                request.AddHeader("Accept", Accepts); //content types like application/json, text/xml, etc.
            }

            // The header values come from the input's "Headers" record by position, so
            // HeaderNames[i] gets headers[i]. Without that record, no custom headers are added.
            if (HeaderNames is not null && HeaderNames.Length > 0)
            {
                var headers = input?.GetReferenced("Headers") as RecordObject;
                if (headers is not null)
                {
                    for (int i = 0; i < HeaderNames.Length; i++)
                    {
                        request.AddHeader(HeaderNames[i], (string) headers[i]);
                    }
                }
            }

            if (IncludeMD5)
            {
                if (request.Parameters.Count > 0)
                {
                    var body = (string) request.Parameters.First().Value;
                    string contentMD5 = Encrypt.ComputeMD5_Base64(body);
                    request.AddHeader("Content-MD5", contentMD5);
                }
            }

            // RestSharp reports transport failures through ErrorException rather than throwing, so
            // they are handled below.
            var response = client.Execute(request);

            if (response.ErrorException != null)
            {
                // A timeout-like failure is retried while attempts remain and the run is not
                // canceled. When canceled, control falls to the checks below.
                if (DidResponseTimeOut(response) && attempt < NumberOfRetries)
                {
                    // Without a runtime context the request is treated as not canceled.
                    var isCanceled = Context?.CancellationToken.IsCancellationRequested == true;

                    if (!isCanceled)
                    {
                        Context?.AddTrace(string.Format(Localizable.Messages.RequestExceededTimeoutOfP0P1P2P3P4.Text,
                            request.Timeout, attempt + 1, NumberOfRetries,
                            resolvedResource, DelayBetweenRetries));
                        // Recursing with attempt + 1 bounds the retries at NumberOfRetries.
                        return GetResponseContent(client, resolvedResource, input, attempt + 1, DelayBetweenRetries);
                    }
                }

                // When retries are exhausted on a timeout and the caller opted to continue, only a
                // trace is written. Processing then goes on to the status checks instead of
                // throwing the transport error.
                if (DidResponseTimeOut(response) && ContinueOnRetryFailure &&
                    Context?.CancellationToken.IsCancellationRequested != true)
                {
                    Context?.AddTrace($"Request retries of {NumberOfRetries} exhausted for {resolvedResource}.  " +
                                      "Moving on.");
                }
                else
                {
                    // All other transport errors, including a timeout without
                    // ContinueOnRetryFailure, become a TransferException carrying the original
                    // exception.
                    throw new TransferException(GetErrorMessage(response.ErrorException.Message, request, response),
                        response.ErrorException,
                        Name);
                }
            }

            // If the response is unauthorized, get a new access token and try again.
            if (response.StatusCode == HttpStatusCode.Unauthorized && AreRefreshTokensInPlay())
            {
                // Refresh happens only for OAuth 1 or 2 while the flag is still set. A null from
                // GetNewAccessToken is stored as the token as is.
                AccessToken = GetNewAccessToken();
                // Turning the flag off limits this to one refresh per instance. A repeated 401
                // then falls through to the status check and throws.
                RefreshTokenIfUnauthorized = false;
                // Rebuilds the authenticator so the retried request carries the new token. The
                // retry restarts with attempt 0 and no delay.
                AddAuthenticator(client);
                return GetResponseContent(client, resolvedResource, input);
            }

            // Only 200, 201 and 204 pass unless IgnoreErrorStatusCode is set.
            if (!IgnoreErrorStatusCode && response.StatusCode != HttpStatusCode.OK &&
                response.StatusCode != HttpStatusCode.Created && response.StatusCode != HttpStatusCode.NoContent)
            {
                // Caps the quoted body at 500 characters, so a 1200-character error page
                // contributes only its first 500.
                var firstChars = string.IsNullOrEmpty(response.Content)
                    ? string.Empty
                    : response.Content.Substring(0, Math.Min(response.Content.Length, 500));
                var errorMessage = $"Error : {response.StatusDescription}. {firstChars}.";
                throw new TransferException(GetErrorMessage(errorMessage, request, response), Name);
            }

            // The raw request is captured alongside the response for later use by the wrapper.
            var internalResponse = new ResponseContent(this, response);
            internalResponse.SetRawRequest(client, request);

            return internalResponse;
        }

        /// <summary>
        /// Transport errors in general, not only timeouts, count here, which makes them eligible
        /// for retries. The trailing Error status is how a Polly timeout surfaces.
        /// </summary>
        private bool DidResponseTimeOut(RestResponse response)
        {
            return response.ResponseStatus is ResponseStatus.TimedOut or ResponseStatus.Aborted ||
                   response.StatusCode == HttpStatusCode.RequestTimeout ||
                   response.ResponseStatus == ResponseStatus.Error; // this last one is only function to detect a polly timeout.
        }

        protected virtual RestRequest CreateRequest(string resource)
        {
            var request = new RestRequest(resource, RestMethod.GetMethod());
            return request;
        }

        /// <summary>
        /// Refresh applies only while the flag is on and the method is OAuth 1 or OAuth 2.
        /// </summary>
        private bool AreRefreshTokensInPlay()
        {
            return RefreshTokenIfUnauthorized &&
                   (AuthenticationMethod == AuthenticationMethod.OAuthV1 ||
                    AuthenticationMethod == AuthenticationMethod.OauthV2);
        }

        private string GetErrorMessage(string message, RestRequest request, RestResponse response)
        {
            var fullErrorMessage = message;

            // Without the diagnostics flag the message is returned unchanged, so request and
            // response details stay out of exceptions.
            if (!DisplayDiagnosticsInException)
            {
                return fullErrorMessage;
            }

            string diagnosticInfo = GetAdditionalDiagnosticInfo(request, response);

            fullErrorMessage += diagnosticInfo;

            return fullErrorMessage;
        }

        /// <summary>
        /// Writes request parameters, response and content headers, and the full response body
        /// between separator lines. Null content headers count as none.
        /// </summary>
        private string GetAdditionalDiagnosticInfo(RestRequest request, RestResponse response)
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine();
            stringBuilder.AppendLine("-------------------------------");
            stringBuilder.AppendLine("Additional Info");

            stringBuilder.AppendLine("Request Parameters:");

            foreach (var parameter in request.Parameters)
            {
                stringBuilder.AppendLine(parameter.ToString());
            }

            //the content of the request is one of the parameters listed above (parameter.Name== "application/json")
            stringBuilder.AppendLine();

            stringBuilder.AppendLine("Response Headers:");

            // The response headers are listed first, then the content headers.
            foreach (var responseHeader in response.Headers.Concat(response.ContentHeaders ?? []))
            {
                stringBuilder.AppendLine(responseHeader.ToString());
            }

            stringBuilder.AppendLine();

            stringBuilder.AppendLine("Response Content:");
            stringBuilder.AppendLine(response.Content);
            stringBuilder.AppendLine("-------------------------------");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Performs an OAuth 2 refresh-token grant against TokenUrl, using AccessSecret as the
        /// refresh token. It returns null when any of the three credentials is blank or the status
        /// is not 200.
        /// </summary>
        protected virtual string GetNewAccessToken()
        {
            if (IsMissing(AccessSecret) ||
                IsMissing(ConsumerKey) ||
                IsMissing(ConsuerSecret))
                return null;

            var client = new RestClient(new Uri(TokenUrl));
            var request = new RestRequest { Method = RestSharp.Method.Post };
            // Each value is escaped with Uri.EscapeDataString so reserved characters survive the
            // form-encoded body.
            string encodedContent =
                $"grant_type=refresh_token&client_id={Uri.EscapeDataString(ConsumerKey)}&client_secret={Uri.EscapeDataString(ConsuerSecret)}&refresh_token={Uri.EscapeDataString(AccessSecret)}";
            request.AddStringBody(encodedContent, "application/x-www-form-urlencoded");
            request.Timeout = TimeoutMilliseconds;
            request.RequestFormat = DataFormat.Json;
            var response = client.Execute(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Reads the first value in the body: for {"access_token":"abc","expires_in":3600},
                // the segment after the first colon is split off and its quoted part is taken.
                // This relies on the token being the first field.
                var result = response.Content.Split(':')[1].GetBetween('\"', '\"');
                return result;
            }

            return null;
        }

        private bool IsMissing(string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// No client is cached, so changes to BaseUrl or the credentials take effect on the next
        /// call.
        /// </summary>
        internal RestClient CreateClient()
        {
            var client = new RestClient(BaseUrl);
            AddAuthenticator(client);

            return client;
        }

        /// <summary>
        /// Replaces any existing authenticator. After a token refresh this is how the new
        /// AccessToken reaches an existing client.
        /// </summary>
        internal void AddAuthenticator(RestClient client)
        {
            var authenticator = GetAuthenticator();
            client.Authenticator = authenticator;
        }

        protected IAuthenticator GetAuthenticator()
        {
            // None and any unlisted method yield null, which sends requests without
            // authentication. OAuth 1 signs with HMAC-SHA1 using the consumer and token pairs, and
            // OAuth 2 sends AccessToken as a Bearer header.
            IAuthenticator authenticator = AuthenticationMethod switch
            {
                AuthenticationMethod.None => null,
                AuthenticationMethod.Basic => new HttpBasicAuthenticator(UserId.Value, Password.Value),
                AuthenticationMethod.OAuthV1 => OAuth1Authenticator.ForProtectedResource(ConsumerKey,
                    ConsuerSecret, AccessToken, AccessSecret, OAuthSignatureMethod.HmacSha1),
                AuthenticationMethod.OauthV2 => new OAuth2AuthorizationRequestHeaderAuthenticator2(AccessToken, "Bearer"),
                _ => null
            };

            return authenticator;
        }

        private string GetHardCodeDevKey()
        {
            string devKey = null;

            if (BaseUrl.Contains("google"))
            {
                devKey = "gdevkey";
            }
            else if (BaseUrl.Contains("box"))
            {
                devKey = "bDevKey";
            }
            else if (BaseUrl.Contains("zendesk"))
            {
                devKey = "zDevKey";
            }
            else if (BaseUrl.Contains("linkedin"))
            {
                devKey = "lDevKey";
            }

            if (devKey == null)
            {
                return null;
            }

            // Refresh app.config file otherwise previous content would be retrieved
            ConfigurationManager.RefreshSection("appSettings");
            var result = ConfigurationManager.AppSettings[devKey];

            return result;
        }

        /// <summary>
        /// Writes the input record in the layout's shape. A null input adds no body.
        /// </summary>
        protected virtual void AddBody(RecordObject input, RestRequest request)
        {
            if (input is null)
                return;

            if (InputFormat == RestFormatType.Json)
            {
                // JSON is produced as UTF-8 bytes with the root optionally skipped, then decoded
                // back to a string for the body.
                var json = XmlRecordWriter.WriteJsonToByteArray(input, InputLayout as XmlLayout, SkipRoot);
                var jsonString = Encoding.UTF8.GetString(json);
                request.AddStringBody(jsonString, "application/json");
            }
            else if (InputFormat == RestFormatType.Xml)
            {
                // Formats other than Json and Xml add nothing here.
                var xml = XmlRecordWriter.WriteXmlToString(input, InputLayout as XmlLayout);
                request.AddStringBody(xml, "application/xml");
            }
        }

        /// <summary>
        ///     Resolves the formatted resource as set in the <see cref="Parameters" /> object.
        /// </summary>
        /// <param name="context">Context to determine if this is evaluated as part of Dataflow execution or in Data Preview</param>
        /// <returns>Returns the resource endpoint</returns>
        public string GetResolvedResource(DesignerContext context = null)
        {
            // Parsing comes first because it refreshes Parameters and ParameterNames, which the
            // default object and the formatting below both depend on.
            ParseResourceParameters(Resource, context);
            var obj = GetDefaultParameterValuesObject();
            return GetResolvedResource(obj);
        }

        /// <summary>
        /// Builds a record from each parameter's default value. A default that fails validation for
        /// the field's type throws and names the field, and blank defaults are left unset.
        /// </summary>
        internal virtual RecordObject GetDefaultParameterValuesObject()
        {
            var obj = GetObject();

            for (int i = 0; i < Parameters.Fields.Count; i++)
            {
                var field = (RecordField)Parameters.Fields[i];
                var defaultValueString = field.DefaultValue;
                if (!string.IsNullOrWhiteSpace(defaultValueString))
                {
                    var systemType = field.DataType.GetSystemType();
                    if (!ValueConverter.IsValueValidForType(defaultValueString, systemType))
                    {
                        throw new TransferException(
                            $"Default value for parameter {field.Name} ({defaultValueString}) is not valid for data type {field.DataType}.",
                            Name);
                    }

                    // Values are set by field index, which matches the record because it was
                    // created from Parameters.
                    obj.SetValue(i, defaultValueString);
                }
            }

            return obj;
        }

        /// <summary>
        /// Outside a run there is no context, so a new record is created. During a run the
        /// context's cache supplies or creates it.
        /// </summary>
        protected RecordObject GetObject()
        {
            if (Context == null)
            {
                return new RecordObject(Parameters);
            }

            return Context.GetFromCacheOrCreate(Parameters);
        }

        /// <summary>
        /// Resolves the <see cref="Resource"/> URL by parsing it to find inbound parameters and replacing them with the corresponding values.
        /// </summary>
        public void ParseResourceParameters()
        {
            // Parses the stored Resource with no designer context.
            ParseResourceParameters(Resource);
        }

        /// <summary>
        /// Resolves the given resource URL by parsing it to find inbound parameters and replacing them with the corresponding values.
        /// </summary>
        /// <param name="resource">The resource.</param>
        /// <param name="context">The optional context/</param>
        internal void ParseResourceParameters(string resource, DesignerContext context = null)
        {
            // The two OpenApi types have their own parsing, which receives the context. All other
            // types use the generic parsing below.
            if (GetType() == typeof(DataflowItemDataRestOpenApi) || GetType() == typeof(CommandEditRestOpenApi))
            {
                ((DataflowItemDataRestOpenApi)this).ParseResourceParameters(context, true);
            }
            else
            {
                // Resetting first means the parsed resource is never left from an earlier
                // resource.
                ParsedResource = null;

                if (string.IsNullOrWhiteSpace(resource))
                {
                    // A blank resource leaves no parameters, so formatting later returns the blank
                    // value. ParameterNames keeps its previous value.
                    ParsedResource = resource;
                    Parameters.Clear();
                    return;
                }

                // ParameteredString yields the names found in the resource and a format statement
                // with indexed placeholders for them.
                var resources = new ParameteredString(resource);
                var s = new object[resources.Parameters.Length];
                for (var i = 0; i < s.Length; i++)
                {
                    s[i] = "0";
                }

                // Sync the fields before storing the names, so Parameters and ParameterNames
                // describe the same set.
                RefreshParameters(resources.Parameters);
                ParameterNames = resources.Parameters;
                ParsedResource = resources.FormatStatement;
            }
        }

        /// <summary>
        /// Makes Parameters match the given names. Missing names are added as String fields, and
        /// existing fields keep their type and default. Fields [id, page] with names [id, q] become
        /// [id, q].
        /// </summary>
        private void RefreshParameters(string[] parameters)
        {
            foreach (var parameter in parameters)
            {
                if (!Parameters.Fields.Contains(parameter))
                {
                    Parameters.Fields.Add(new RecordField { Name = parameter, DataType = DataType.String });
                }
            }

            // Walking backward lets RemoveAt run without shifting the fields still to be checked.
            for (var index = Parameters.Fields.Count - 1; index >= 0; index--)
            {
                var recordField = (RecordField)Parameters.Fields[index];
                if (!parameters.AreAnyEqual(recordField.Name))
                {
                    Parameters.Fields.RemoveAt(index);
                }
            }
        }
    }
}
