/*
 * Configures a REST client step in a dataflow that is driven by an OpenAPI description and a named
 * shared connection. UpdateFieldsFromSharedConnection copies auth, base URL, timeout, REST
 * parameters and certificate settings from that connection, overwriting local values.
 * RestClientLayoutBuilder then parses the resource into HeaderNames and Parameters and builds the
 * input and output layouts and the cached metas. BuildLayout runs these in order: refresh from the
 * connection, parse, set parameters, then build the layouts. At runtime CreateProcessor keeps the
 * context and picks a reader or a set processor. Every layout-editing call goes through a new
 * RestClientLayoutHandler, so no handler state lives between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Rest;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using RestSharp;
using RestResponse = Selmerel.Core.RestResponse;
using FlowTemplateNameAttribute = Selmerel.Transfer.FlowTemplateNameAttribute;
using System.ComponentModel;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("OpenApiClient")]
    public class DataflowItemDataRestOpenApi : 
        DataflowItemDataRestBase,
        IContainsReferenceToAction,
        IHasDbInfo,
        ISupportsLineage,
        IGeneratesLayout,
        ISupportsParameters,
        ISupportRecordErrorOptions,
        ISupportDoNotProcessRecordsWithErrors,
        ISupportRestApi,
        ICanAddMember,
        ICanAddElement,
        ISupportRestParams,
        ISupportsChangeCardinality,
        IFlowCommandEnabled,
        ICanDeleteElement,
        IRestClientLayout
    {
        public FilePath RegressionDirectory { get; set; }

        public bool UseRandomInputData { get; set; }

        /// <summary>
        /// Always reports a shared connection; values passed to the setter are discarded.
        /// </summary>
        public bool SharingConnection { get => true; set { } }
        public RestParameterPropertiesList RestParameters { get; set; } = new RestParameterPropertiesList();
        public override string BaseUrl { get; set; }
        [Parameterize] public string SharedConnectionName { get; set; }

        public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.RestApi;

        public bool CanGetAccessToken
        {
            get
            {
                // With security-token auth a token can be obtained only if a non-blank refresh
                // token exists; a null Token gives null, which counts as blank. Every other method
                // returns true.
                if (AuthenticationMethod == AuthenticationMethod.SecurityToken)
                {
                    return !string.IsNullOrWhiteSpace(AuthInfo.Token?.RefreshToken.Value);
                }

                return true;
            }
        }

        public bool IsSingleProcessor => 
            TemplateType == FlowActionTemplateType.SingleTransformation;

        /// <summary>
        /// Every method except Get needs an input layout; only Delete treats it as optional.
        /// </summary>
        internal override bool NeedsInputLayout => RestMethod != RestMethod.Get;
        internal bool OptionalInputLayout => RestMethod == RestMethod.Delete;

        public RestFormatType RequestFormat { get; set; }
        public List<string> ResponseHeaders { get; set; }
        public bool AddClientCertificates { get; set; }
        public bool IsReadOnlyMode { get; set; }
        public bool ExcludeNullValueAttributes { get; set; }
        public string InputText { get; set; }
        public string ResponseText { get; set; }
        private RestResponseLayoutOptions _RestResponseLayoutOptions;

        public override RestResponseLayoutOptions ResponseLayoutOptions
        {
            // Built on first read and cached; assigning null makes the next read build it again.
            get => _RestResponseLayoutOptions ?? (_RestResponseLayoutOptions = BuildResponseLayoutOptions());
            set => _RestResponseLayoutOptions = value;
        }

        /// <summary>
        /// Starts from the base options, then turns on status code, status description and content
        /// type and turns off content length.
        /// </summary>
        protected override RestResponseLayoutOptions BuildResponseLayoutOptions()
        {
            RestResponseLayoutOptions responseLayoutOptions = base.BuildResponseLayoutOptions();
            responseLayoutOptions.IncludeStatusCode = true;
            responseLayoutOptions.IncludeHttpStatusDescription = true;
            responseLayoutOptions.IncludeContentLength = false;
            
            // REST Client wants to include Content Type by default.
            responseLayoutOptions.IncludeContentType = true;
            return responseLayoutOptions;
        }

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

        public bool FollowRedirects { get; set; }
        public bool CanRedirectWithAuthInfo { get; set; }

        public RestApiContext CreateRestApiContext(RestClient client, string resource, RecordObject input)
        {
            return new RestApiContext(this)
            {
                Delay = DelayBetweenCalls,
                Input = input,
                ResolvedResource = resource,
                RestClient = client
            };
        }

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

        /// <summary>
        /// The context is stored so later calls such as CreateClient and
        /// GetDefaultParameterValuesObject can use it. A reader is chosen only when RestParameters
        /// is an empty list and there is no inbound meta; a null RestParameters makes the
        /// comparison false, so the set processor is used.
        /// </summary>
        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            Context = context;
            if (RestParameters?.Count == 0 && InboundMeta == null)
            {
                return new RestApiReader(this, context);
            }
            else
            {
                return new RestApiSetProcessor(this, context);
            }
        }

        /// <summary>
        /// Field index i is used as the value slot, so slots follow the order of Parameters.Fields.
        /// A blank default leaves its slot untouched. A non-blank default that doesn't fit the
        /// field's data type throws TransferException carrying the step name.
        /// </summary>
        internal override RecordObject GetDefaultParameterValuesObject()
        {
            var dataObject = GetObject();

            for (int i = 0; i < Parameters.Fields.Count; i++)
            {
                var field = (RecordField)Parameters.Fields[i];

                var connectInfo = GetApiConnectInfo(Context);
                var defaultValue = GetDefautlValues(field,connectInfo);

                if (!string.IsNullOrWhiteSpace(defaultValue))
                {
                    if (!ValueConverter.IsDataValidForType(defaultValue, field.DataType))
                        throw new TransferException(String.Format(Selmerel.Localization.Localizable.Messages.DefaultValueForParameterP0P1IsNotValieForDataTypeP2.Text, field.Name,defaultValue,field.DataType), Name);

                    dataObject.SetValue(i, defaultValue);
                }
            }

            return dataObject;
        }

        /// <summary>
        /// A value from the shared connection, matched by name and parameter location, wins unless
        /// the field overrides inherited parameters; then the field's own DefaultValue is used.
        /// With no connection info the result is null, even if the field has a DefaultValue.
        /// </summary>
        private static string GetDefautlValues( RecordField field,RestApiConnectInfo connectInfo)
        {
            if (connectInfo == null)
            {
                return null;
            }
            string defaultValue;
            
            var param = connectInfo.Parameters.Find(field.Name, field.ParameterType);
            if (param != null &&  !field.OverrideInheritedParameter )
            {
                defaultValue = param.Value;

            }
            else
            {
                defaultValue = field.DefaultValue;
            }

            return defaultValue;
        }

        /// <summary>
        /// The stored Context takes priority over the argument for both the refresh and the
        /// builder; if the chosen context isn't an IFlowRuntimeContext the builder gets null.
        /// </summary>
        internal RestClient CreateClient(IFlowContext context)
        {
            UpdateFieldsFromSharedConnection(Context ?? context);
            var clientBuilder = new RestApiClientBuilder(GetRuntimeContext(Context ?? context), this);
            var client = clientBuilder.CreateClient();
            return client;
        }

        private IFlowRuntimeContext GetRuntimeContext(IFlowContext frContext)
        {
            return frContext as IFlowRuntimeContext;
        }

        /// <summary>
        /// Resets HeaderNames and rebuilds Parameters from the current resource; the parsed URL is
        /// not kept. Pass updateSharedConnFileds false when the shared connection was already
        /// applied.
        /// </summary>
        public void ParseResourceParameters(DesignerContext designerContext = null, bool updateSharedConnFileds = true)
        {
            
            if (updateSharedConnFileds)
            {
                UpdateFieldsFromSharedConnection(designerContext);
            }

            RestClientLayoutBuilder builder = new RestClientLayoutBuilder(this);
          
            Url resolvedResource =new Url();

            HeaderNames=  builder.PopulateParamNamesAndParsedResource(ref resolvedResource);

            BuildAndSetParameters();
        }

        public bool IsAutoBearerTokenAuth()
        {
            // Bearer tokens are handled automatically when the token isn't entered by hand, or
            // when it is entered by hand and a refresh token exists; every other auth method
            // returns false.
            if (AuthenticationMethod == AuthenticationMethod.SecurityToken)
            {
                if (!AuthInfo.ProvideTokenManually)
                {
                    return true;
                }

                return !string.IsNullOrEmpty(AuthInfo.Token?.RefreshToken.Value);

            }

            return false;
        }

        /// <summary>
        /// Overwrites the local AuthInfo, BaseUrl, TimeoutMilliseconds, RestParameters and
        /// AddClientCertificates, so edits to them are lost. It runs before parameters are parsed,
        /// so parsing sees the connection's base URL and parameters.
        /// </summary>
        protected virtual void UpdateFieldsFromSharedConnection(IFlowContext designerContext = null)
        {
            RestSharedConnectionHandler restSharedConnectionHandler = new RestSharedConnectionHandler(this,designerContext);

            restSharedConnectionHandler.ExtractSharedConnectionProperties();

            AuthInfo = restSharedConnectionHandler.AuthInfo;
            BaseUrl = restSharedConnectionHandler.BaseUrl;
            TimeoutMilliseconds = restSharedConnectionHandler.TimeoutMilliseconds;
            RestParameters = restSharedConnectionHandler.RestParameters;
            AddClientCertificates = restSharedConnectionHandler.AddClientCertificates;
    
        }

        /// <summary>
        /// With no context, the connection is looked up through the client's project controller.
        /// With a context, it is looked up in the document's RestApiConnections by
        /// SharedConnectionName. The result is null when the name isn't found.
        /// </summary>
        public RestApiConnectInfo GetApiConnectInfo(IFlowContext designerContext = null)
        {
            RestApiConnectInfo restSharedInfo=null;


            if (designerContext == null)
            {
                restSharedInfo= JaldaLinContext.Client.ProjectController?.GetApiSharedConnection(SharedConnectionName);
            }
            else if (designerContext.DocumentContext.RestApiConnections.ContainsKey(SharedConnectionName))
            {
                restSharedInfo = designerContext.DocumentContext.RestApiConnections[SharedConnectionName]?.ApiConnectInfo;
            }

            return restSharedInfo;
        }
        public virtual void UpdateParametersList(DesignerContext designerContext = null)
        {
            // The shared connection is read only when no base URL is set. After that, URL
            // parameters are merged in, Parameters is rebuilt and the input layout is always
            // rebuilt.
            if (string.IsNullOrEmpty(BaseUrl))
            {
                UpdateFieldsFromSharedConnection(designerContext);
            }
            SetUrlParameters();
            BuildAndSetParameters();
            BuildInputLayout(true);
        }


        /// <summary>
        /// Each parameter found in the URL replaces any entry with the same name but keeps that
        /// entry's value. For example, an existing "id" with value "5" and an {id} in the URL give
        /// a fresh "id" entry with value "5". URL parameters not seen before are added with the
        /// values the helper gave them.
        /// </summary>
        private void SetUrlParameters()
        {
            var urlParams = GetUrlParametersFromUrl();

            foreach (var item in urlParams)
            {
                var restParameterProperties = RestParameters.FirstOrDefault(i => i.Name == item.Name);
                if (restParameterProperties != null)
                {
                    item.Value = restParameterProperties.Value;
                    RestParameters.Remove(item.Name);
                }

                RestParameters.Add(item);
            }
        }


        protected virtual IEnumerable<RestParameterProperties> GetUrlParametersFromUrl()
        {
            return RestApiHelper.GetUrlParametersFromApiUrl(BaseUrl, Resource,true);
        }
        /// <summary>
        /// With no inbound meta it only reports whether any required parameters exist, with an
        /// empty list. Otherwise the handler checks every inbound field against the mapping, unless
        /// checkMapped is false, and the names of required parameters without a value go into the
        /// list.
        /// </summary>
        public virtual (bool anyMissingValues, List<string> missingList) AreValuesMissingForRequiredParameters(ObjectPathDictionary<ObjectPath> mapped = null, bool checkMapped = true)
        {
            List<string> missingValuedFields = new List<string>();
            RestDefautlParameterValuesHandler restDefautlParameterValuesHandler = new RestDefautlParameterValuesHandler(RestParameters);

            if (InboundMeta == null)
            {
                return (restDefautlParameterValuesHandler.AnyRequiredParmeters(), missingValuedFields);
            }

            var allFields = InboundMeta?.GetAllFields();
            restDefautlParameterValuesHandler.CheckMapped = checkMapped;
            restDefautlParameterValuesHandler.Fields = allFields.Cast<MetaElement>();
            restDefautlParameterValuesHandler.Mapped = mapped;

            var result = (restDefautlParameterValuesHandler.AreMissingValuesForRequiredParameters(ref missingValuedFields), missingValuedFields);
            return result;
        }

        /// <summary>
        /// Parsing again here also resets HeaderNames. If the layout has no fields the URL is
        /// returned with no values filled in. Otherwise each non-header parameter takes the value
        /// of the same-named field of obj, and a missing value becomes a null string.
        /// </summary>
        internal override string GetResolvedResource(IDataObject obj)
        {
            RestClientLayoutBuilder builder = new RestClientLayoutBuilder(this);
            
            Url resolvedResource = new Url();

            HeaderNames = builder.PopulateParamNamesAndParsedResource(ref resolvedResource);

            if (Layout.Fields.Count == 0)
            {
                return resolvedResource.GetFullUrl();
            }
            
            foreach (RecordField parm in Parameters.Fields)
            {
                if (parm.ParameterType != RestParameterLocationType.Header)
                {
                    var value = ObjectExtensionMethods.GetValue(obj, parm.Name);
                    resolvedResource.SetParamValue(parm.Name, value?.ToString());
                }
            }
            
            return resolvedResource.GetFullUrl();
        }

        /// <summary>
        /// Existing header parameters are always removed first, so a null or empty list leaves no
        /// headers. Each new header is added as a String parameter.
        /// </summary>
        public void UpdateHeaders(List<string> updatedHeaders)
        {
            //remove existing headers
            RestParameters = RestParameters.GetListWithoutHeaders();

            if (updatedHeaders==null || updatedHeaders.Count==0)
            {
                return;
            }
            foreach (var updatedRequestHeader in updatedHeaders)
            {
                RestParameters.Add(new RestParameterProperties()
                {
                    Name = updatedRequestHeader,
                    ParameterType = RestParameterLocationType.Header,
                    DataType = DataType.String
                });
            }
        }

        public void BuildAndSetParameters()
        {
            var builder = new RestClientLayoutBuilder(this);
            Parameters = builder.BuildParameters();
        }

        #region Authentication Methods => Support for Advanced Props

        /// <summary>
        /// The getter reads only AuthInfo's security scheme and returns None when AuthInfo is null.
        /// A value passed to the setter is stored only in the base property.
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
            set => base.AuthenticationMethod = value;
        }

        #endregion

        #region IRestClientLayout implementation

        /// <summary>
        /// Each call gets a new handler bound to this step.
        /// </summary>
        RestClientLayoutHandler CreateLayoutHandler()
        {
            return new RestClientLayoutHandler(this);
        }

        public DatabaseInfo DbInfo { get; set; }
        public bool ClearIncomingRecordErrors { get; set; }
        public bool DoNotOverwriteDefaultsWithNullValues { get; set; }
        public bool DoNotProcessRecordsWithErrors { get; set; }

        [XmlIgnore]
        public BaseLayout RequestLayout { get; set; }

        public bool EnableEtags { get; set; } = false;
        public bool IsUpdating { get; set; }
        /// <summary>
        /// Cardinality checks and the other layout queries below just forward to the handler.
        /// </summary>
        public bool CanChangeCardinality(string objectPath)        {
            return CreateLayoutHandler().CanChangeCardinality(objectPath);
        }

        public bool RemoveObjectCommandEnabled(string objectPath)
        {
            return CreateLayoutHandler().RemoveObjectCommandEnabled(objectPath);
        }

        public override bool CanAddObject(string containerPath)
        {
            return CreateLayoutHandler().CanAdd(containerPath);
        }

        public override bool CanAddElement(string objectPath)
        {
            return CreateLayoutHandler().CanAdd(objectPath, isElement: true);
        }

        public bool CanDeleteElement(string objectPath, bool throwOnError)
        {
            return CreateLayoutHandler().CanDeleteElement(objectPath, throwOnError);
        }

        public bool IsOutPortEnabled(string objectPath)
        {
            return CreateLayoutHandler().IsOutPortEnabled(objectPath);
        }


        /// <summary>
        /// Each element of sourceMeta is added at endPath, turned into a path string without its
        /// default part.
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
            return CreateLayoutHandler().AddElement(objectPath, template);
        }

        public override IMetaObject AddObject(string containerPath, IMetaObject sourceMeta, AddObjectOptions options)
        {
            return CreateLayoutHandler().AddObject(containerPath, sourceMeta, options);
        }

        public override void RemoveObject(string objectPath)
        {
            CreateLayoutHandler().RemoveMeta(objectPath, isObject: true);
        }

        public override void RemoveElement(string elementPath)
        {
            CreateLayoutHandler().RemoveMeta(elementPath, isObject: false);
        }

        /// <summary>
        /// Clearing keeps pagination entries, while RemoveAllElements removes them too.
        /// </summary>
        public override void ClearLayout(string objectPath)
        {
            CreateLayoutHandler().RemoveAll(objectPath, true, keepPaginations: true);
        }

        public override void RemoveAllElements(string objectPath)
        {
            CreateLayoutHandler().RemoveAll(objectPath, true, keepPaginations: false);
        }

        public override void MakeCollection(string objectPath)
        {
            ChangeCardinality(objectPath, makeCollection: true);
        }

        public override void MakeSingleInstance(string objectPath)
        {
            ChangeCardinality(objectPath, makeCollection: false);
        }

        /// <summary>
        /// The input layout is checked first. If the path is in both the inbound meta and the input
        /// layout, only that object changes and the output layout is left alone. After a change the
        /// handler is told, so layouts that depend on it are refreshed. A path found in neither
        /// layout changes nothing.
        /// </summary>
        private void ChangeCardinality(string objectPath, bool makeCollection)
        {
            var layoutHandler = CreateLayoutHandler();

            var inputMeta = InboundMeta?.GetMetaFromPath(objectPath) as IMetaObject;
            var outputMeta = OutboundMeta?.GetMetaFromPath(objectPath) as IMetaObject;

            // Matching object is in input layout.
            if (inputMeta != null && layoutHandler.InInputLayout(objectPath))
            {
                var obj = layoutHandler.GetFromInputLayout(objectPath);

                base.ChangeCardinality(obj, makeCollection);

                layoutHandler.AfterInputLayoutChanged();

                return;
            }

            // Matching object is in output layout.
            if (outputMeta != null && layoutHandler.InOutputLayout(objectPath))
            {
                var obj = layoutHandler.GetFromOutputLayout(objectPath);

                base.ChangeCardinality(obj, makeCollection);

                layoutHandler.AfterOutputLayoutChanged();
            }
        }

        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            // The shared connection is applied first, so the parsing and parameter building below
            // use its base URL and parameters.
            UpdateFieldsFromSharedConnection(context);
            Url resolvedResource = new Url();
            
           RestClientLayoutBuilder builder=new RestClientLayoutBuilder(this);
          builder.PopulateParamNamesAndParsedResource(ref resolvedResource);

          BuildAndSetParameters();

          BuildLayouts();
        }

        #endregion

        #region Additional IRestClientLayout implementation

     
        /// <summary>
        /// Returns early only when a non-empty layout exists and forceRebuild is false; with the
        /// default true it always rebuilds.
        /// </summary>
        public void BuildInputLayout(bool forceRebuild = true)
        {
            if (InputLayout != null
                && (InputLayout.Referenced.Count > 0 || InputLayout.Children.Count > 0)
                && !forceRebuild)
            {
                return;
            }

            var builer = new RestClientLayoutBuilder(this);
            var rootObjectName = this.GetInputTopMetaName();
            InputLayout = builer.BuildInputLayout(rootObjectName);
        }

        protected override void BuildLayouts()
        {
            // Parsing here skips the shared-connection refresh; callers such as BuildLayout have
            // already applied it.
            ParseResourceParameters(updateSharedConnFileds:false);
            
           
           var builder = new RestClientLayoutBuilder(this);
            // The builder's results are copied into both layouts and the cached inbound, outbound
            // and display metas, so they all come from one build.
            builder.BuildAll();
            InputLayout = builder.InputLayout;
            OutputLayout = builder.OutputLayout;
            _InboundMeta = builder.InboundMeta;
            _OutboundMeta = builder.OutboundMeta;
            _DisplayMeta = builder.DisplayMeta;
        }

        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            return RestClientLayoutHandler.GetPathUsage(path);
        }

        #endregion

        #region New implementation
       
        /// <summary>
        /// The builder takes in the JSON sample first, and then the output layout is forced to
        /// rebuild from it.
        /// </summary>
        public void BuildLayoutWithJson(string json)
        {
            RestClientLayoutBuilder restLayoutBuilder = new RestClientLayoutBuilder(this);
            restLayoutBuilder.BuildLayoutWithJson(json);
            BuildOutputLayout(forceRebuild:true);
        }
        
        #endregion

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            // The OpenAPI checks run after the base checks, and the verifier is disposed when they
            // finish.
            using (var openApiVerifier = new OpenApiVerifier(this, verifier))
            {
                openApiVerifier.Verify();
            }
        }

        public void BuildOutputLayout(bool forceRebuild = true)
        {
            if (OutputLayout != null
                && (OutputLayout.Referenced.Count > 0 || OutputLayout.Children.Count > 0)
                && !forceRebuild)
            {
                return;
            }

            RestClientLayoutBuilder builder = new RestClientLayoutBuilder(this);
            var rootObjectName = this.GetOutputTopMetaName();
            OutputLayout = builder.BuildOutputLayout(rootObjectName);
        }
        public bool ExemptedByUserClick(RestApi.OAuthTokenParam scheme)
        {
            // Returns false only for the Implicit and authorization_code flows; every other flow
            // gives true.
            return scheme.oAuthFlowObjectType is not (OAuthFlowObjectType.Implicit or OAuthFlowObjectType.authorization_code);
        }
        public bool IsRestObject { get; set; } = true;

        public bool IsRetrieving { get; set; } = true;

        public void UpdateNextUrl(RecordObject obj, ResponseContent responseContent)
        {
            // Pagination fields work out the paging parameters for the next request from this
            // record and response.
            PaginationFields.UpdatePagingParametersForNextRequest(obj, responseContent);
        }

        public void GenerateLayout(AObject data)
        {
            // Null or empty rows produce no layout.
            if (data.rows is { Count: 0 } || data.rows == null)
            {
                return;
            }

            // Reads the "Content" value from the first member of the first member of the first
            // row. If there is none, null JSON goes to the builder.
            var messageNode = data.rows[0].members[0].members[0].values.FirstOrDefault(v => v.Name == "Content");
            var json = messageNode?.value.ToString(); 

            BuildLayoutWithJson(json);
        }

     
        /// <summary>
        /// Request content type used unless it is changed.
        /// </summary>
        public string ContentType { get; set; } = "application/json"; //Default Request Content type
        public List<RestResponse> RestApiResponses { get; set; } = new();
        public PaginationFieldsBase PaginationFields { get; set; } = new();
        /// <summary>
        /// Redirect count allowed, one unless set otherwise.
        /// </summary>
        public int RedirectLimit { get; set; } = 1;

        public bool KeepConnectionAlive { get; set; } = true;
        
    }
}
