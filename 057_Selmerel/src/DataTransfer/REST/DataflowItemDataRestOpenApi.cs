/*
 * Configures an OpenAPI client flow item that performs one REST operation: shared-connection
 * settings, request parameters, request and response layouts, and the runtime processor. Layout
 * edits go to a new RestClientLayoutHandler on each call. Layout construction goes through
 * RestClientLayoutBuilder, whose BuildAll results are copied into InputLayout, OutputLayout and
 * the inbound, outbound and display metas. Connection values (auth info, base URL, timeout,
 * parameters, certificates) are copied in by UpdateFieldsFromSharedConnection before parameters
 * are resolved. CreateProcessor stores the runtime context, and CreateClient and default-value
 * lookup read that stored Context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.DataTransfer.REST.REST_Flows;
using Microsoft.Extensions.Logging;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// This is the <see cref="IFlowItemData"/> object class for performing an
    /// rest API operation using a source metada structure for input
    /// parameters + requeset body, one api operation, and then then producing one output meta.
    /// </summary>
    [FlowTemplateName("OpenApiClient")]
    public class DataflowItemDataRestOpenApi : DataflowItemDataRestBase, IContainsReferenceToAction, IHasDbInfo, ISupportsLineage,
        IAppliesSharedConnectionInfo, IGeneratesLayout, IRestClientLayout, ISupportRecordErrorOptions, ISupportDoNotProcessRecordsWithErrors,
        ISupportsPreviewRawData, ISupportRestApi, ISupportSOAPXml, ISupportRestParams, ISupportsChangeCardinality, IFlowCommandEnabled,
        ISupportsRedirects, ISupportsEtags, Selmerel.Transfer.REST.ISupportLogging, Selmerel.Transfer.REST.ISupportsGraphQL
    {
        /// <summary>
        /// Gets or sets the database info of the Source
        /// </summary>
        [XmlIgnore]
        public DatabaseInfo DbInfo { get; set; }

        /// <summary>
        /// GET is the only method that has no input layout; every other method needs one.
        /// </summary>
        internal override bool NeedsInputLayout { get { return RestMethod != RestMethod.Get; } }

        /// <summary>
        /// A body meta is needed only when an input layout is needed and the input content type is
        /// not the literal "Raw".
        /// </summary>
        internal bool NeedsInputBodyMeta { get { return NeedsInputLayout && InputContentType != "Raw"; } }

        /// <summary>
        /// TRACE is the one method whose input layout is optional.
        /// </summary>
        internal bool OptionalInputLayout { get { return RestMethod == RestMethod.TRACE; } }

        public RestFormatType RequestFormat { get; set; }

        /// <summary>
        /// Gets or sets the content type of the request (payload)
        /// </summary>
        public string InputContentType { get; set; } = "application/json";

        public List<string> ResponseHeaders { get; set; }

        /// <summary>
        /// Gets or sets the content type of the request (raw format e.g., body)
        /// </summary>
        public string InputRawContent { get; set; } = string.Empty;

        public string InputRawContentType { get; set; } = "text/plain";

        public bool AddClientCertificates { get; set; }

        public string OutputContentType { get; set; } = "application/json";

        public RestParameterPropertiesList RestParameters { get; set; } = new();

        public List<RestResponse> RestApiResponses { get; set; } = new List<RestResponse>();

        public bool IsRetrieving { get; set; } = true;

        public FilePath RegressionDirectory { get; set; }

        public bool UseRandomInputData { get; set; }

        /// <summary>
        /// Derived from OutputContentType on each read, so changing the content type changes the
        /// response format.
        /// </summary>
        public override RestFormatType ResponseFormat => ApiContentTypeChecker.GetRestFormatType(OutputContentType);

        public override RestFormatType InputFormat { get => base.InputFormat; set => base.InputFormat = value; }

        public bool IsReadOnlyMode { get; set; } = false;
        /// <summary>
        /// The setter ignores values, so the item always reports that it shares a connection.
        /// </summary>
        public bool SharingConnection { get { return true; } set { } }

        [Parameterize(ParameterValueType.WebServiceConnectionName)]
        public string SharedConnectionName { get; set; }
        public DataContracts.ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.RestApi;

        private RestResponseLayoutOptions _RestResponseLayoutOptions;
        /// <summary>
        /// Built by BuildResponseLayoutOptions on the first read and cached. Assigning null makes
        /// the next read build the options again.
        /// </summary>
        public override RestResponseLayoutOptions ResponseLayoutOptions { get => _RestResponseLayoutOptions ??= BuildResponseLayoutOptions(); set => _RestResponseLayoutOptions = value; }
        public override FieldPropertyTypes[] SupportedFieldProperties => new[]
        {
            FieldPropertyTypes.OverrideInheritedParameter,
            FieldPropertyTypes.Name,
            FieldPropertyTypes.ParameterKey,
            FieldPropertyTypes.InheritedParameter,
            FieldPropertyTypes.RestParameterLocation,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.Format,
            FieldPropertyTypes.PlainText,
            FieldPropertyTypes.DefaultValue,
        };

        /// <summary>
        /// Under OAuth a token can be obtained only when a refresh token exists and is not blank;
        /// every other method reports true. AuthInfo is dereferenced only for OAuth, and the getter
        /// below reports OAuth only when AuthInfo is not null.
        /// </summary>
        public bool CanGetAccessToken
        {
            get
            {
                if (AuthenticationMethod == AuthenticationMethod.OAuth)
                {
                    return !string.IsNullOrWhiteSpace(AuthInfo.Token?.RefreshToken.Value);
                }
                return true;
            }
        }
        /// <summary>
        /// The getter derives the method from AuthInfo's security scheme type and returns None
        /// without AuthInfo. The setter writes the base value, which this getter never reads.
        /// </summary>
        public override AuthenticationMethod AuthenticationMethod
        {
            get
            {
                if (AuthInfo == null)
                {
                    return AuthenticationMethod.None;
                }

                return AuthInfo.ApiSecuritySchemeType.GetAuthenticationMethod();
            }
            set
            {
                base.AuthenticationMethod = value;
            }
        }

        /// <summary>
        /// With the TemplateType declared here (SetTransformation), this is false.
        /// </summary>
        public bool IsSingleProcessor => TemplateType == FlowActionTemplateType.SingleTransformation;

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

        /// <summary>
        /// The second argument to CanAdd is false for objects; CanAddElement passes true for
        /// elements.
        /// </summary>
        public override bool CanAddObject(string containerPath)
        {
            var maker = CreateLayoutHandler();
            return maker.CanAdd(containerPath, false);
        }

        public override bool CanAddElement(string objectPath)
        {
            var maker = CreateLayoutHandler();
            return maker.CanAdd(objectPath, true);
        }

        /// <summary>
        /// Each element of sourceMeta is added under endPath, which is turned into a string without
        /// its default part.
        /// </summary>
        public override void AddElements(IMetaObject sourceMeta, ObjectPath endPath, string prefix = null)
        {
            foreach (var element in sourceMeta.Elements)
            {
                AddElement(endPath.ToStringWithoutDefault(), element, prefix);
            }
        }

        public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
        {
            var maker = CreateLayoutHandler();
            return maker.AddElement(objectPath, template);
        }

        public override IMetaObject AddObject(string containerPath, IMetaObject sourceMeta, AddObjectOptions options)
        {
            var maker = CreateLayoutHandler();
            var result = maker.AddObject(containerPath, sourceMeta, options);
            return result;
        }

        public override void RemoveObject(string objectPath)
        {
            var maker = CreateLayoutHandler();
            maker.RemoveMeta(objectPath, true);
        }

        public override void RemoveElement(string elementPath)
        {
            var maker = CreateLayoutHandler();
            maker.RemoveMeta(elementPath, false);
        }

        /// <summary>
        /// Differs from RemoveAllElements only in the last flag passed to RemoveAll.
        /// </summary>
        public override void ClearLayout(string objectPath)
        {
            var maker = CreateLayoutHandler();
            maker.RemoveAll(objectPath, true, true);
        }

        public override void RemoveAllElements(string objectPath)
        {
            var maker = CreateLayoutHandler();
            maker.RemoveAll(objectPath, true, false);
        }

        /// <summary>
        /// Both cardinality commands go through the private ChangeCardinality, which decides
        /// between the input and output layouts.
        /// </summary>
        public override void MakeCollection(string objectPath)
        {
            ChangeCardinality(objectPath, true);
        }

        public override void MakeSingleInstance(string objectPath)
        {
            ChangeCardinality(objectPath, false);
        }

        public bool CanDeleteElement(string objectPath, bool throwOnError)
        {
            var maker = CreateLayoutHandler();
            return maker.CanDeleteElement(objectPath, throwOnError);
        }

        public bool IsOutPortEnabled(string objectPath)
        {
            var maker = CreateLayoutHandler();
            return maker.IsOutPortEnabled(objectPath);
        }

        public bool RemoveObjectCommandEnabled(string objectPath)
        {
            var maker = CreateLayoutHandler();
            return maker.RemoveObjectCommandEnabled(objectPath);
        }

        /// <summary>
        /// Returns without changes when rows is null or empty. Otherwise it reads the value named
        /// "Content" from the first member of the first member of the first row and builds the
        /// output layout from it; if no value has that name, null is passed on.
        /// </summary>
        public void GenerateLayout(AObject data)
        {
            if (data.rows?.Count == 0 || data.rows == null)
            {
                return;
            }
            var json = data.rows[0].members[0].members[0].values.FirstOrDefault(v => v.Name == "Content")?.value.ToString();
            BuildLayoutWithJson(json);
        }

        public void BuildAndSetParameters()
        {
            var paramsBuilder = new RestClientLayoutBuilder(this);
            // Parameters is replaced as a whole by the newly built set.
            Parameters = paramsBuilder.BuildParameters();
        }

        [XmlIgnore]
        public BaseLayout RequestLayout { get; set; }

        /// <summary>
        /// Skips the rebuild only when forceRebuild is false and the existing layout already has
        /// referenced metas or children; the default of true always rebuilds.
        /// </summary>
        public void BuildOutputLayout(bool forceRebuild = true)
        {
            if ((OutputLayout?.Referenced.Count > 0 || OutputLayout?.Children.Count > 0) && !forceRebuild)
            {
                return;
            }
            var builder = new RestClientLayoutBuilder(this);
            var topMetaName = this.GetOutputTopMetaName();
            OutputLayout = builder.BuildOutputLayout(topMetaName);
        }

        /// <summary>
        /// Same skip rule as BuildOutputLayout, applied to the input layout.
        /// </summary>
        public void BuildInputLayout(bool forceRebuild = true)
        {
            if ((InputLayout?.Referenced.Count > 0 || InputLayout?.Children.Count > 0) && !forceRebuild)
            {
                return;
            }
            var builder = new RestClientLayoutBuilder(this);
            var topmetaName = this.GetInputTopMetaName();
            InputLayout = builder.BuildInputLayout(topmetaName);
        }

        public bool DoNotProcessRecordsWithErrors { get; set; }

        public bool ClearIncomingRecordErrors { get; set; }

        public bool DoNotOverwriteDefaultsWithNullValues { get; set; }
        public bool CanChangeCardinality(string objectPath)
        {
            var maker = CreateLayoutHandler();
            return maker.CanChangeCardinality(objectPath);
        }
        public bool EnableEtags { get; set; }

        public bool IsUpdating { get; set; }

        public string InputText { get; set; }

        public string ResponseText { get; set; }

        public bool ExcludeNullValueAttributes { get; set; }

        public List<XmlNodeInformation> XmlNodes { get; set; }

        public bool FollowRedirects { get; set; }

        public bool CanRedirectWithAuthInfo { get; set; }

        public int RedirectLimit { get; set; } = 1;

        public string GraphQLQuery { get; set; } = string.Empty;

        public bool EnableLogging { get; set; }

        /// <summary>
        /// Starts from the base options, then turns on the status code, status description and
        /// content type, and turns off the content length.
        /// </summary>
        protected override RestResponseLayoutOptions BuildResponseLayoutOptions()
        {
            var base1 = base.BuildResponseLayoutOptions();

            base1.IncludeStatusCode = true;
            base1.IncludeHttpStatusDescription = true;
            base1.IncludeContentLength = false;
            base1.IncludeContentType = true;
            return base1;
        }

        public RestApiContext CreateRestApiContext(IServerComponentHost host, RestSharp.RestClient client, string resource, RecordObject input)
        {
            return RestRequestContextFactory.GetRestRequestContext(host, this, input, resource, client);
        }

        /// <summary>
        /// Context is stored first, so later calls such as CreateClient and
        /// GetDefaultParameterValuesObject use this run's context.
        /// </summary>
        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            Context = context;
            return new RestApiSetProcessor(this, context);
        }

        /// <summary>
        /// Builds a record with one slot per parameter field index. Blank defaults leave their slot
        /// unset, and a default that does not convert to the field's type throws a
        /// TransferException naming the field, the value and the type. Connection info is looked up
        /// again for every field.
        /// </summary>
        internal override RecordObject GetDefaultParameterValuesObject()
        {
            var obj = GetObject();

            for (int i = 0; i < Parameters.Fields.Count; i++)
            {
                var field = Parameters.Fields[i] as RecordField;
                RestApiConnectInfo connectInfo = GetApiConnectInfo(Context);
                var defaultValue = GetDefautlValues(field, connectInfo);

                if (!string.IsNullOrWhiteSpace(defaultValue))
                {
                    if (!ValueConverter.IsDataValidForType(defaultValue, field.DataType))
                    {
                        throw new TransferException(string.Format(Messages.DefaultValueForParameterP0P1IsNotValieForDataTypeP2.Text, field.Name, defaultValue, field.DataType), Name);
                    }

                    obj.SetValue(i, defaultValue);
                }
            }

            return obj;
        }

        /// <summary>
        /// Example: field "limit" has DefaultValue "10" and the shared connection has "limit" at
        /// the same location with value "50". The result is "50", or "10" when
        /// OverrideInheritedParameter is set. Without connection info the result is null, and even
        /// the field's own default is not returned.
        /// </summary>
        private static string GetDefautlValues(RecordField field, RestApiConnectInfo connectInfo)
        {
            if (connectInfo == null)
            {
                return null;
            }

            RestParameterProperties sharedParameter = connectInfo.Parameters.Find(field.Name, field.ParameterType);
            if (sharedParameter != null && !field.OverrideInheritedParameter)
            {
                return sharedParameter.Value;
            }

            return field.DefaultValue;
        }

        /// <summary>
        /// Shared-connection fields are refreshed first, so the client uses the current base URL,
        /// auth info and timeout. The stored Context is preferred over the argument, and a context
        /// that is not an IFlowRuntimeContext reaches the builder as null.
        /// </summary>
        internal RestSharp.RestClient CreateClient(IFlowContext context)
        {
            UpdateFieldsFromSharedConnection(Context ?? context);
            var runtimeContext = GetRuntimeContext(Context ?? context);
            var builder = new RestApiClientBuilder(runtimeContext, this);
            return builder.CreateClient();
        }

        private IFlowRuntimeContext GetRuntimeContext(IFlowContext frContext)
        {
            return frContext as IFlowRuntimeContext;
        }

        /// <summary>
        /// Optionally refreshes the shared-connection fields, then recomputes HeaderNames from the
        /// resource and rebuilds Parameters.
        /// </summary>
        public void ParseResourceParameters(DesignerContext designerContext = null, bool updateSharedConnFileds = true)
        {
            if (updateSharedConnFileds)
            {
                UpdateFieldsFromSharedConnection(designerContext);
            }

            var builder = new RestClientLayoutBuilder(this);
            var parsedResource = new Url();
            HeaderNames = builder.PopulateParamNamesAndParsedResource(ref parsedResource);
            BuildAndSetParameters();
        }

        /// <summary>
        /// Under OAuth the bearer token is automatic unless the token is provided manually, and in
        /// that case only when a non-empty refresh token exists. Every other method returns false.
        /// </summary>
        public bool IsAutoBearerTokenAuth()
        {
            if (AuthenticationMethod == AuthenticationMethod.OAuth)
            {
                var info = AuthInfo;
                if (info.ProvideTokenManually)
                {
                    return !string.IsNullOrEmpty(info.Token?.RefreshToken.Value);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Overwrites the five connection-derived properties, so local edits to them are replaced
        /// by the shared connection's values.
        /// </summary>
        public virtual void UpdateFieldsFromSharedConnection(IFlowContext designerContext = null)
        {
            var connectionHandler = new RestSharedConnectionHandler(this, designerContext);
            connectionHandler.ExtractSharedConnectionProperties();
            AuthInfo = connectionHandler.AuthInfo;
            BaseUrl = connectionHandler.BaseUrl;
            TimeoutMilliseconds = connectionHandler.TimeoutMilliseconds;
            RestParameters = connectionHandler.RestParameters;
            AddClientCertificates = connectionHandler.AddClientCertificates;
        }

        /// <summary>
        /// Without a designer context, the lookup goes through the global project controller and
        /// yields null when there is no controller. With a context, a result exists only when the
        /// document's connection map contains SharedConnectionName; otherwise the method returns
        /// null.
        /// </summary>
        public RestApiConnectInfo GetApiConnectInfo(IFlowContext designerContext = null)
        {
            RestApiConnectInfo connectInfo = null;
            if (designerContext == null)
            {
                connectInfo = JaldaLinContext.Client.ProjectController?.GetApiSharedConnection(SharedConnectionName);
            }
            else if (designerContext.DocumentContext.RestApiConnections.ContainsKey(SharedConnectionName))
            {
                connectInfo = designerContext.DocumentContext.RestApiConnections[SharedConnectionName]?.ApiConnectInfo;
            }

            return connectInfo;
        }

        /// <summary>
        /// The shared connection is loaded only while BaseUrl is empty. Then URL parameters are
        /// merged, Parameters is rebuilt and the input layout is rebuilt with forceRebuild at its
        /// default of true, in that order.
        /// </summary>
        public virtual void UpdateParametersList(DesignerContext designerContext = null)
        {
            if (string.IsNullOrEmpty(BaseUrl))
            {
                UpdateFieldsFromSharedConnection(designerContext);
            }
            SetUrlParameters();
            BuildAndSetParameters();
            BuildInputLayout();
        }

        /// <summary>
        /// Each parameter parsed from the URL replaces the entry of the same name but takes over
        /// its value and plain-text flag. For example, an existing "id" with value "7" keeps "7"
        /// under the URL's definition. Entries that no longer appear in the URL stay in the list.
        /// </summary>
        private void SetUrlParameters()
        {
            var urlParameters = GetUrlParametersFromUrl();

            foreach (var item in urlParameters)
            {
                var existingItem = RestParameters.FirstOrDefault(i => i.Name == item.Name);

                if (existingItem != null)
                {
                    item.Value = existingItem.Value;
                    item.SendValueAsPlainText = existingItem.SendValueAsPlainText;
                    RestParameters.Remove(item.Name);
                }

                RestParameters.Add(item);
            }
        }

        protected virtual IEnumerable<RestParameterProperties> GetUrlParametersFromUrl()
        {
            // Parses the parameters from BaseUrl combined with Resource; subclasses can override
            // where they come from.
            var urlParameters = RestApiHelper.GetUrlParametersFromApiUrl(BaseUrl, Resource);
            return urlParameters;
        }

        /// <summary>
        /// Without InboundMeta, the result only says whether any required parameter exists, and the
        /// name list is empty. Otherwise the handler checks the inbound fields and mappings and
        /// fills in the missing names.
        /// </summary>
        public virtual (bool MappingMissing, List<string> RequiredParamsWithoutMappings) AreValuesMissingForRequiredParameters(ObjectPathDictionary<ObjectPath> mapped = null, bool checkMapped = true)
        {
            var missingParamsNames = new List<string>();
            var defaultParamValuesHandler = new RestDefautlParameterValuesHandler(RestParameters);

            if (InboundMeta == null)
            {
                return (defaultParamValuesHandler.AnyRequiredParmeters(), missingParamsNames);
            }

            var allFields = InboundMeta?.GetAllFields()?.ToList();
            defaultParamValuesHandler.CheckMapped = checkMapped;
            defaultParamValuesHandler.Fields = allFields.Cast<MetaElement>();
            defaultParamValuesHandler.Mapped = mapped;

            var anyMissingParameter = defaultParamValuesHandler.AreMissingValuesForRequiredParameters(out missingParamsNames);
            return (anyMissingParameter, missingParamsNames);
        }

        /// <summary>
        /// Re-parsing the resource also refreshes HeaderNames. With no layout fields, the parsed
        /// URL is returned without substitution. Otherwise every non-header parameter takes its
        /// value from obj by field name and is set under ParameterKey, or under the field name when
        /// the key is empty; a null value is passed on as null.
        /// </summary>
        internal override string GetResolvedResource(IDataObject obj)
        {
            var builder = new RestClientLayoutBuilder(this);
            var parsedResource = new Url();
            HeaderNames = builder.PopulateParamNamesAndParsedResource(ref parsedResource);

            if (Layout.Fields.Count == 0)
            {
                return parsedResource.GetFullUrl();
            }

            foreach (RecordField field in Parameters.Fields)
            {
                if (field.ParameterType == RestParameterLocationType.Header)
                {
                    continue;
                }

                var value = obj.GetValue(field.Name);
                var paramKey = string.IsNullOrEmpty(field.ParameterKey) ? field.Name : field.ParameterKey;
                parsedResource.SetParamValue(paramKey, value?.ToString(), field.SendValueAsPlaintext);
            }
            return parsedResource.GetFullUrl();
        }

        /// <summary>
        /// All header parameters are removed first, so a null or empty list leaves no headers. Each
        /// given name is added back as a string header with no value.
        /// </summary>
        public void UpdateHeaders(List<string> updatedHeaders)
        {
            RestParameters = RestParameters.GetListWithoutHeaders();

            if (updatedHeaders == null || updatedHeaders.Count == 0)
            {
                return;
            }

            foreach (var headerName in updatedHeaders)
            {
                RestParameters.Add(new RestParameterProperties
                {
                    Name = headerName,
                    ParameterType = RestParameterLocationType.Header,
                    DataType = DataType.String
                });
            }
        }

        private RestClientLayoutHandler CreateLayoutHandler()
        {
            return new RestClientLayoutHandler(this);
        }

        /// <summary>
        /// The input layout is tried first and is used only when the path resolves in InboundMeta
        /// and lies in the input layout. If neither layout qualifies, nothing changes; otherwise
        /// the matching after-change notification follows the change.
        /// </summary>
        private void ChangeCardinality(string objectPath, bool makeCollection)
        {
            var layoutHandler = CreateLayoutHandler();
            var inputLayoutMeta = InboundMeta?.GetMetaFromPath(objectPath) as IMetaObject;
            var outputLayoutMeta = OutboundMeta?.GetMetaFromPath(objectPath) as IMetaObject;

            if (inputLayoutMeta != null && layoutHandler.InInputLayout(objectPath))
            {
                var meta = layoutHandler.GetFromInputLayout(objectPath);
                base.ChangeCardinality(meta, makeCollection);
                layoutHandler.AfterInputLayoutChanged();
            }
            else if (outputLayoutMeta != null && layoutHandler.InOutputLayout(objectPath))
            {
                var meta = layoutHandler.GetFromOutputLayout(objectPath);
                base.ChangeCardinality(meta, makeCollection);
                layoutHandler.AfterOutputLayoutChanged();
            }
        }

        /// <summary>
        /// Refreshes the shared connection, parses the resource, rebuilds Parameters, then calls
        /// BuildLayouts, which parses the resource again.
        /// </summary>
        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            UpdateFieldsFromSharedConnection(context);
            var parsedResource = new Url();
            var builder = new RestClientLayoutBuilder(this);
            builder.PopulateParamNamesAndParsedResource(ref parsedResource);
            BuildAndSetParameters();
            BuildLayouts();
        }

        /// <summary>
        /// Like RebuildLayouts, this copies the builder's five results, but it first reparses the
        /// resource and parameters.
        /// </summary>
        protected override void BuildLayouts()
        {
            // Shared-connection fields are not reloaded here; BuildLayout has already applied them
            // before calling this.
            ParseResourceParameters(updateSharedConnFileds: false);
            var builder = new RestClientLayoutBuilder(this);

            builder.BuildAll();

            InputLayout = builder.InputLayout;
            OutputLayout = builder.OutputLayout;
            _InboundMeta = builder.InboundMeta;
            _OutboundMeta = builder.OutboundMeta;
            _DisplayMeta = builder.DisplayMeta;
        }

        /// <summary>
        /// Clears the recorded responses, then rebuilds every layout.
        /// </summary>
        public void ResetOutputLayouts()
        {
            RestApiResponses?.Clear();
            RebuildLayouts();
        }

        /// <summary>
        /// RequestLayout takes the current InputLayout, and nothing happens when there is none.
        /// Otherwise the root is emptied before the layouts are rebuilt.
        /// </summary>
        public void ResetInputLayouts()
        {
            RequestLayout = InputLayout;

            if (RequestLayout == null)
            {
                return;
            }

            ResetRoot();

            RebuildLayouts();
        }

        private void RebuildLayouts()
        {
            var builder = new RestClientLayoutBuilder(this);

            builder.BuildAll();

            InputLayout = builder.InputLayout;
            OutputLayout = builder.OutputLayout;
            _InboundMeta = builder.InboundMeta;
            _OutboundMeta = builder.OutboundMeta;
            _DisplayMeta = builder.DisplayMeta;
        }

        /// <summary>
        /// A layout without a referenced meta named "root" is left as it is. Otherwise that node
        /// stays, but its referenced metas, elements and children are emptied.
        /// </summary>
        private void ResetRoot()
        {
            var rootIndex = RequestLayout.GetReferencedIndex("root");

            if (rootIndex == -1)
            {
                return;
            }

            var rootNode = RequestLayout.GetReferencedAt(rootIndex);
            rootNode.Referenced.Clear();
            rootNode.Elements.Clear();
            rootNode.Children.Clear();
        }

        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            return new RestClientLayoutHandler(this).GetPathUsage(path);
        }

        /// <summary>
        /// The builder comes from the factory, and BuildOutputLayout runs with its default
        /// forceRebuild, so the output layout is always rebuilt.
        /// </summary>
        public void BuildLayoutWithJson(string json)
        {
            var builder = RestClientLayoutBuilderFactory.GetLayoutBuilderInstance(this);
            builder.BuildLayoutWithResponse(json);
            BuildOutputLayout();
        }

        /// <summary>
        /// Base checks run first; the OpenApiVerifier is disposed when the method exits.
        /// </summary>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            using var v = new OpenApiVerifier(this, verifier);
            v.Verify();
        }

        public bool ExemptedByUserClick(Core.RestApi.OAuthTokenParam scheme)
        {
            var objectType = scheme.oAuthFlowObjectType;
            // Only the implicit and authorization-code flows need a user click. Every other flow is
            // exempt.
            return objectType is not (OAuthFlowObjectType.Implicit or OAuthFlowObjectType.authorization_code);
        }

        public override string BaseUrl { get; set; }

        /// <summary>
        /// Paging parameters for the next request are updated from the response by
        /// PaginationFields.
        /// </summary>
        public void UpdateNextUrl(RecordObject obj, ResponseContent responseContent)
        {
            PaginationFields.UpdatePagingParametersForNextRequest(obj, responseContent);
        }

        public PaginationFieldsBase PaginationFields { get; set; } = new PaginationFieldsBase();

        public bool KeepConnectionAlive { get; set; } = true;
    }
}
