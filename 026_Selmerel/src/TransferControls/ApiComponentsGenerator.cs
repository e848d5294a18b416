using System.Collections.Generic;
using System.Linq;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using static Selmerel.Localization.Localizable;
using System.Net;
using Selmerel.ServerManager;
using Newtonsoft.Json;
using Endpoint = Selmerel.DataContracts.Endpoint;
using PaginationFieldsBase = Selmerel.DataTransfer.REST.PaginationFieldsBase;
using PaginationFieldsCursor = Selmerel.DataTransfer.REST.PaginationFieldsCursor;

namespace Selmerel.TransferControls;

/// <summary>
/// The component generator class.
/// </summary>
/// <remarks>
///     This class is responsible for translating the published synchronous flow
///     to a standard REST Client flow. It utilizes the configuration from an endpoint file
///     to achieve this.
/// </remarks>
public class ApiComponentsGenerator
{
    /// <summary>
    /// Flow document of the deployed API, loaded from the deployment archive at the endpoint's flow
    /// path; the request, response and query-param actions are read from it.
    /// </summary>
    private RDataflowDocument DeployedRestApi;
    private Endpoint DeployedApiEndpoint;

    private readonly DataflowItemDataRestOpenApi _restOpenApi;
    private readonly DataflowItemDataSharedRestApiConnection _restApiConnection;

    private DataflowItemDataRestRequest Request;
    private DataflowItemDataRestResponse Response;

    /// <summary>
    /// Static, so every instance shares the last constructed endpoint's mode; GetBaseUrl reads it,
    /// so the most recent constructor call decides the host URL.
    /// </summary>
    private static bool IsAsync;

    // FlowDocument is where the actions are added.
    private readonly FlowDocument _FlowDocument;
    private readonly FlowDocumentItemAction _RestClientAction;
    private readonly FlowDocumentItemAction _RestConnAction;
    /// <summary>
    /// Set only by GenerateSharedAction; AddActionsToDocument reads it, so that method must run
    /// first or the value stays false.
    /// </summary>
    private bool ConnAlreadyPresent;

    private string BaseUrl;

    public ApiComponentsGenerator(
        FlowDocument flowDocument,
        ResourceCatalogArtifact artifact,
        FlowDocumentItemAction restClientAction,
        FlowDocumentItemAction restConnAction)
    {
        _FlowDocument = flowDocument;
        _RestClientAction = restClientAction;
        _RestConnAction = restConnAction;
        // Both casts throw InvalidCastException if the actions carry other item data types.
        _restOpenApi = (DataflowItemDataRestOpenApi)restClientAction.ItemData;
        _restApiConnection = (DataflowItemDataSharedRestApiConnection)restConnAction.ItemData;

        // The endpoint is dereferenced on the next statement, so a null endpoint fails here and
        // the null check in GenerateApiClient is never reached.
        DeployedApiEndpoint = StrToEndpointConverter.GetEndpoint(artifact.AdditionalInfo);

        DeployedRestApi = RDataflowDocumentRetriever.RetrieveFromArchive(artifact.DeploymentId,
            DeployedApiEndpoint!.FlowPath.Path);

        // Request and Response must be resolved before IsAsync and before any populate step, which
        // reads both without null checks.
        Request = GetRequestObj();
        Response = GetOkOrDefaultRestResponse();
        IsAsync = DeployedApiEndpoint.RequestType == RequestProcessingType.Async;
    }

    /// <summary>
    /// The main entry point of the class. It populates and builds
    /// The rest client given the endpoint.
    /// </summary>
    public void GenerateApiClient()
    {
        // Guards only against the endpoint being cleared after construction.
        if (DeployedApiEndpoint == null) return;

        PopulateRestClientData();

        return;
    }

    /// <summary>
    /// Ensures there is no excess shared connection or action.
    /// </summary>
    private void ValidateSharedActions()
    {
        // Shared connection actions of all three kinds are candidates for removal.
        var sharedActions = DeployedRestApi.Actions.Where(x =>
            x.ItemData is DataflowItemDataSharedConnection or
            DataflowItemDataSharedRestApiConnection or
            DataflowItemDataSharedWebConnection);

        var actionToRemove = new List<string>();
        
        var actionInUse = new List<string>();
        // Collects every connection name referenced by an action; a shared connection whose name
        // is absent from this set is removed.
        var temp = DeployedRestApi.Actions.Where(x => x.ItemData is IContainsReferenceToAction)
            .Select(x => x.ItemData as IContainsReferenceToAction);
            
        temp.ForEach(obj =>
        {
            var x = obj.SharedConnectionName;
            if (!actionInUse.Contains(x))
            {
                actionInUse.Add(x);
            }
        });

        sharedActions.ForEach(obj =>
        {
            if (!actionInUse.Contains(obj.Name) && !actionToRemove.Contains(obj.Name))
            {
                actionToRemove.Add(obj.Name);
            }
        });

        // Removal runs after both lists are built, so the Actions sequence is not modified while
        // it is being enumerated.
        actionToRemove.ForEach(action => { RemoveAction(action); });
    }

    /// <summary>
    /// Removes an action from the Rest API flow, marking the flow as dirty.
    /// </summary>
    /// <param name="actionName">The name of the action to be removed.</param>
    private void RemoveAction(string actionName)
    {
        var flowDocumentTransaction = new FlowDocumentTransaction
        {
            Description = string.Format(Strings.RemoveP0, actionName)
        }; 
            
        // Each removal is its own transaction, so observers get one notification per removed
        // connection.
        DeployedRestApi.RemoveAction(flowDocumentTransaction, actionName);
        DeployedRestApi.NotifyObservers(flowDocumentTransaction);
    }

    private string GetSharedConnectionName()
    {
        // The name depends only on the request type, so every generated client of the same type
        // shares one connection.
        return DeployedApiEndpoint.RequestType == RequestProcessingType.Async
            ? "AsyncTestFlowConnection"
            : "SyncTestFlowConnection";
    }

    /// <summary>
    /// Gets the request object from the document.
    /// </summary>
    /// <returns>The first request object, or null when there is none.</returns>
    private DataflowItemDataRestRequest GetRequestObj()
    {
        var requestList = DeployedRestApi.Actions.Select(action => action.ItemData)
            .OfType<DataflowItemDataRestRequest>();

        var itemDataRestRequests = requestList.ToList();

        return itemDataRestRequests.FirstOrDefault();
    }

    /// <summary>
    /// By default gets the 200 response in the flow otherwise,
    /// Returns the first item of a list of responses.
    /// </summary>
    /// <returns>The first (and only) REST Response object in the flow</returns>
    /// <exception cref="Exception"> Returns an exception in case of a missing response. </exception>
    public DataflowItemDataRestResponse GetOkOrDefaultRestResponse()
    {
        // Prefers a response with status 200; otherwise takes the first response of any status.
        // With no response at all, the second lookup dereferences null and throws.
        var response = DeployedRestApi.Actions
                           .FirstOrDefault(action => action.ItemData is DataflowItemDataRestResponse res
                                                     && res.HttpStatusCode == HttpStatusCode.OK)?.ItemData
                       ?? DeployedRestApi.Actions
                           .FirstOrDefault(action => action.ItemData is DataflowItemDataRestResponse)
                           .ItemData;

        return (DataflowItemDataRestResponse)response;
    }

    /// <summary>
    /// Extracts the header names from the inbound flow.
    /// </summary>
    /// <param name="recordLayout">The input record layout of the inbound flow.</param>
    /// <returns> A possibly empty array of header/custom parameter names. </returns>
    private string[] HeaderNames(RecordLayout recordLayout)
    {
        // Only fields placed in the header become header names; query and path fields are left
        // out.
        return recordLayout.Fields.OfType<RecordField>()
            .Where(x => x.ParameterType == RestParameterLocationType.Header)
            .Select(x => x.Name).ToArray();
    }

    /// <summary>
    /// retrieves a BaseLayout with the name "Body"
    /// with the inbound meta
    /// </summary>
    /// <returns> a record layout with a default root and child. </returns>
    private BaseLayout GetInputLayout()
    {
        // the root name defaults to body if not specified.
        var meta = Request.InputLayout.Meta;
        // Renames the request's own meta object in place rather than a copy.
        meta.Name = "Body";

        return new RecordLayout(meta);
    }

    /// <summary>
    /// Retrieves a BaseLayout with the name "Body"
    /// with the outbound meta
    /// </summary>
    /// <returns> a record layout with a default root and child. </returns>
    private BaseLayout GetOutputLayout()
    {
        var meta = GetOutboundMeta();
        meta.Name = "Body";

        return new RecordLayout(meta);
    }

    /// <summary>
    /// Returns the Meta of the outbound flow.
    /// </summary>
    /// <returns> A meta object with only a root and a children.</returns>
    /// <remarks>
    ///     The meta is always in string because it is serialized
    ///     to the json string of the record.
    /// </remarks>
    private IMetaObject GetOutboundMeta()
    {
        if (Response.UseBodyText)
        {
            // With body text, the output is a placeholder meta named "Body" instead of the
            // response layout.
            return RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body");
        }

        return GetCustomOutbound();
    }

    /// <summary>
    /// Gets the Meta of the outbound flow with the new
    /// cursor on it (if the api is paginated.)
    /// </summary>
    /// <returns></returns>
    private IMetaObject GetCustomOutbound()
    {
        // Paginated responses get their body meta with a cursor field added, which the pagination
        // settings below point at.
        return !Response.CanPaginate()
            ? Response.OutputLayout.Meta
            : new RestPublishingLayoutHandler(Response).BodyMetaWithCursor();
        
    }

    /// <summary>
    /// Gets the response types for the given layout.
    /// </summary>
    /// <returns> A list holding a single response type. </returns>
    private List<RestResponse> GetRestApiResponses(BaseLayout layout)
    {
        var responseList = new List<RestResponse>();
        // Exactly one response entry, built from the given layout's meta.
        var r200 = new RestResponse { ResponseMeta = layout.Meta.CreateMetaObject() };

        responseList.Add(r200);

        return responseList;
    }

    /// <summary>
    /// Handles situations where the onPremApi config only included the default settings.
    /// </summary>
    private void AddMissingFields(DataflowItemDataRestOpenApi apiItemData)
    {
        // Runs after BuildResponseLayoutOptions so these three flags are always on, whatever that
        // call returned.
        apiItemData.ResponseLayoutOptions.IncludeResponseUrl = true;
        apiItemData.ResponseLayoutOptions.IncludeResponseHeaders = true;
        apiItemData.ResponseLayoutOptions.IncludeHttpStatusDescription = true;
    }

    /// <summary>
    /// Gets the pagination info for the datalfow.
    /// </summary>
    /// <param name="openApi">The object to hold the information on.</param>
    private PaginationFieldsBase GetPaginationInfo(DataflowItemDataRestOpenApi openApi)
    {
        if (!Response.CanPaginate()) return null;

        // Adds the cursor parameter that CursorParameterName refers to; the path
        // "Body.root.Cursor" assumes the output layout root named "Body" set earlier.
        openApi.RestParameters.InsertCursor();
        PaginationFieldsBase paginationFields = new PaginationFieldsCursor
        {
            ReadTillEnd = true,
            CursorRecievedParameterPath = "Body.root.Cursor",
            CursorParameterName = "Cursor",
        };

        return paginationFields;
    }

    /// <summary>
    /// Add's a sort parameter in case required by the ApplyQueryParams action.
    /// </summary>
    /// <param name="itemData">The REST API Document.</param>
    private void AddSortParam(DataflowItemDataRestOpenApi itemData)
    {
        var nodeWithSort = DeployedRestApi.Actions
            .Where(action => action.ItemData is DataflowItemDataApplyQueryParams);

        if (!nodeWithSort.Any()) return;

        // One query-param action with sorting enabled is enough to add a single "sort_by" string
        // parameter.
        if (nodeWithSort.Any(x => (x.ItemData as DataflowItemDataApplyQueryParams).ApplySort))
        {
            itemData.RestParameters.Add(new RestParameterProperties()
            {
                Name = "sort_by",
                DataType = DataType.String
            });
        }
    }

    /// <summary>
    /// Populates the RestClient's item data from an exisiting flow item data.
    /// </summary>
    private void PopulateRestClientData()
    {
        var handler = new RestClientLayoutHandler(_restOpenApi);

        // Base URL must be set before GenerateSharedAction, which copies it into the connection
        // info.
        _restOpenApi.BaseUrl = GetBaseUrl();
        _restOpenApi.RestMethod = DeployedApiEndpoint.RestMethod;
        _restOpenApi.Resource = DeployedApiEndpoint?.Resource;

        _restOpenApi.InputContentType = Request.ContentType;
        _restOpenApi.OutputContentType = Response.ContentType;

        _restOpenApi.RestParameters = Request.Parameters.RequestParameters();
        _restOpenApi.RequestFormat = Request.RequestFormat;
        _restOpenApi.HeaderNames = HeaderNames(Request.Parameters);

        // this should be handled in the connector itself
        // but is handled here because there was not the time.
        _restOpenApi.InputLayout = GetInputLayout();
        // Request and input layouts share one instance, so a later change to one shows on the
        // other.
        _restOpenApi.RequestLayout = _restOpenApi.InputLayout;
        _restOpenApi.InputLayout.Name = "Body";
        // Handlers run after each layout assignment so derived data follows the new layouts.
        handler.AfterInputLayoutChanged();

        _restOpenApi.ResponseText = Response.ResponseText;
        _restOpenApi.OutputLayout = GetOutputLayout();
        _restOpenApi.RestApiResponses = GetRestApiResponses(_restOpenApi.OutputLayout);
        _restOpenApi.ResponseLayoutOptions = Response.BuildResponseLayoutOptions();
        AddMissingFields(_restOpenApi);

        // this should be handled in the connector itself
        // but is handled here because there was not the time.
        handler.AfterOutputLayoutChanged();
        
        // Pagination comes after RestParameters is assigned, since it inserts the cursor into that
        // list; an earlier call would lose it.
        _restOpenApi.PaginationFields = GetPaginationInfo(_restOpenApi);
        AddSortParam(_restOpenApi);
    }
    
    private string GetBaseUrl()
    {
        var test = new EndpointBaseUrl().GetHostUrl(IsAsync);
        
        return test;
    }

    private static string GetRoute(bool isAsync, bool isPlot = false)
    {
        // Returns "/api/plots" whenever isPlot is set, whatever isAsync is.
        if (isPlot) return "/api/plots";
        return isAsync ? "/api/publishingAsync" : "/api/publishing";
    }

    /// <summary>
    /// The public shared action generation entry point for
    /// the method given the endpoint.
    /// </summary>
    public void GenerateSharedAction()
    {
        // Stores the result that AddActionsToDocument later depends on.
        ConnAlreadyPresent = AlreadyConnPresent();
        if (ConnAlreadyPresent) return;

        GenerateNewSharedConnection();
        // Project registration is skipped when no project is open or the flow file is not in it.
        SaveToProject();
    }

    private void SaveToProject()
    {
        if (!IsApplicable()) return;

        JaldaLinContext.Client.ProjectController.AddUpdateRestApiSharedConnection(
            _restApiConnection.ApiConnectInfo,
            null
        );
    }

    private bool IsApplicable()
    {
        return IsProjectOpen() && FilePartOfProject();
    }

    private bool FilePartOfProject()
    {
        // With no project controller, the null result cast to bool throws; IsApplicable evaluates
        // this only after IsProjectOpen returns true.
        return (bool)IdeManager.Instance.ProjectController?.FileExists(_FlowDocument.Name);
    }

    /// <summary>
    /// Checks whether a connection is already present or not.
    /// </summary>
    /// <returns> true when a connection exists. </returns>
    private bool AlreadyConnPresent()
    {
        var connectionName = GetSharedConnectionName();
        var result = _FlowDocument.Actions.TryGet(connectionName, out var _);
        if (result)
        {
            _restOpenApi.SharedConnectionName = connectionName;
            // The name is a fixed constant, so this is always true.
            _restOpenApi.SharingConnection = !string.IsNullOrEmpty(connectionName);
        }

        return result;
    }

    /// <summary>
    /// Generates a new connection action.
    /// </summary>
    private void GenerateNewSharedConnection()
    {
        _restApiConnection.Name = _restOpenApi.SharedConnectionName = GetSharedConnectionName();

        _restApiConnection.ApiConnectInfo = GetRestApiConnInfo();

        _restOpenApi.SharingConnection = !string.IsNullOrEmpty(_restApiConnection.Name);
        _restOpenApi.AuthInfo = _restApiConnection.ApiConnectInfo.AuthenticationInfo;
        // Unused shared connections are pruned from the deployed flow, not from the flow being
        // edited.
        ValidateSharedActions();
    }

    /// <summary>
    /// gets the rest API connection information.
    /// </summary>
    private RestApiConnectInfo GetRestApiConnInfo()
    {
        var connectInfo = new RestApiConnectInfo
        {
            Name = GetSharedConnectionName(),
            BaseUrl = _restOpenApi.BaseUrl,
            AuthenticationInfo = new OAuthTokenParam()
            {
                ApiSecuritySchemeType = ApiSecuritySchemeType.Token_Renewal,
                ProvideTokenManually = true,
                Token = new Token
                {
                    AccessToken = new EncryptedString
                    {
                        Value = JaldaLinContext.AuthToken,
                    }
                }
            }
        };

        return connectInfo;
    }

    /// <summary>
    /// Adds the actions to the current document if they not already exist.
    /// </summary>
    public void AddActionsToDocument()
    {
        // order is IMPORTANT'

        // adds the shared connection only it already does not exist
        if (!ConnAlreadyPresent && !IsApplicable())
        {
            // The connection action is added locally only when it is not registered with the
            // project; it goes in before the client that references it.
            _FlowDocument.AddAction(_RestConnAction, GetSharedConnectionName(), true);
        }

        _FlowDocument.AddAction(_RestClientAction, _restOpenApi.Name, true);
    }

    private bool IsProjectOpen() =>
        !string.IsNullOrEmpty(IdeManager.Instance.ProjectController?.CurrentProjectPath);

    public void UpdateDisplayNames()
    {
        _RestClientAction.Name = _RestClientAction.DisplayName = _restOpenApi.Name;
        // Both name and display name must match the names the actions were added under.
        _RestConnAction.Name = _RestConnAction.DisplayName = GetSharedConnectionName();
    }
}
