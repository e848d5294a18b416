/*
 * Builds a test dataflow from a deployed REST API document, replacing its request and chosen
 * response with one generated OpenAPI client action. GenerateTestFlow calls Load, VerifyLoad,
 * StartGenerationTask and BuildResponse in that order, and turns any exception into the response's
 * ErrorInfo. StartGenerationTask first locates the request and response actions in the built chain
 * and stores them in fields that the later steps read. It then marks unrelated actions for
 * deletion and builds the new document: maps into the request are redirected to the client's
 * Input, and maps out of the response are redirected from its Output. Finally the remaining
 * deployed actions and maps are copied across and cleaned up.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using System.Net;

namespace Selmerel.DataTransfer.REST.REST_Flows;

public class RestApiFlowGeneration(Endpoint endpoint, bool isBulkGeneration) 
    : IRestTestFlowGeneration
{
    /// <summary>
    /// Static, so every instance shares one value; it is set in BuildApiFlowChain and read when the
    /// client base URL is built.
    /// </summary>
    private static bool IsAsync;
    /// <summary>
    /// A set, so an action reached both as an unrelated chain item and as a dependent of another
    /// response is stored once.
    /// </summary>
    private readonly HashSet<FlowDocumentItemAction> _ItemsToDelete = [];
    private readonly bool CanCreateSharedAction;
    /// <summary>
    /// Filled by PrepareSharedConnections with the shared connection names of actions that are
    /// kept.
    /// </summary>
    private readonly List<string> _UsedSharedActions = [];
    private Endpoint DeployedApiEndpoint = endpoint;
    private bool IsBulkGeneration = isBulkGeneration;
    private RDataflowDocument DeployedRestApi;
    private bool IsPlot;
    private FlowDocumentItemAction OkResponseAction;
    private List<FlowDocumentItemAction> OtherResponses;
    private DataflowItemDataRestRequest Request;
    private FlowDocumentItemAction RequestAction;
    private DataflowItemDataRestResponse Response;
    private DataflowDocument TestFlow;

    /// <summary>
    /// On failure Result stays unset and ErrorInfo carries the exception, so callers must check
    /// ErrorInfo rather than expect an exception.
    /// </summary>
    public Response<TestflowGenerationResponse> GenerateTestFlow()
    {
        var response = new Response<TestflowGenerationResponse>();
        
        try
        {
            Load();

            VerifyLoad();

            StartGenerationTask();

            response.Result = BuildResponse();
        }
        catch (Exception e)
        {
            response.ErrorInfo = new ErrorInfo(e);
        }

        return response;
    }

    /// <summary>
    /// Virtual so a subclass can supply the document; a null result makes VerifyLoad throw before
    /// generation starts.
    /// </summary>
    protected virtual void Load()
    {
        DeployedRestApi = DeployedApiEndpoint.GetDocument("");
    }

    private TestflowGenerationResponse BuildResponse()
    {
        var response = new TestflowGenerationResponse();
        AddTestflow(response);

        // Bulk generation returns only the test flow, without the API connection info.
        if (IsBulkGeneration)
        {
            return response;
        }
        AddConnection(response);
        return response;
    }

    private void AddConnection(TestflowGenerationResponse response)
    {
        response.AddConnection(new RestConnectionInfoBuilder(DeployedApiEndpoint).GetApiConnectInfo());
    }

    private void AddTestflow(TestflowGenerationResponse response)
    {
        response.AddTestflow(new TestFlowGenerationResult(DeployedApiEndpoint, TestFlow?.Serialize()));
    }

    protected virtual void VerifyLoad()
    {
        if (DeployedRestApi == null)
        {
            throw new Exception(Localizable.Messages.FlowNotFoundInDeployment.Text);
        }
    }

    /// <summary>
    /// BuildApiFlowChain must run first because it sets RequestAction, Request, OkResponseAction,
    /// Response and OtherResponses, which every later step reads.
    /// </summary>
    protected virtual void StartGenerationTask()
    {
        var chain = BuildApiFlowChain();

        PrepareActionItemsToDelete(chain);

        TestFlow = CreateDataflow();
        TestFlow.ResetMetaObjects();
        TestFlow.RemoveInvalidMaps();
    }

    /// <summary>
    /// The client action and its rewritten maps go into the new document before the surviving
    /// deployed actions and maps are appended.
    /// </summary>
    private DataflowDocument CreateDataflow()
    {
        var dataflow = new DataflowDocument();

        var consumptionAction = GetRestClientAction();
        dataflow.AddAction(consumptionAction, new FlowDocumentTransaction
        {
            Description = string.Format(Localizable.Strings.AddP0, consumptionAction.Name)
        });

        // Maps that end in RequestInfo are dropped. User anchors pointing at the request now point
        // at the client action itself.
        DeployedRestApi.Maps.GetAllIncomingForAction(RequestAction.Name, false).ForEach(incoming =>
        {
            if (IsRequestInfoMap(incoming))
            {
                return;
            }

            if (incoming.MapLinkType == MapType.UserAnchor)
            {
                dataflow.Maps.Add(new FlowDocumentItemMap(incoming.Start, consumptionAction.Name, MapType.UserAnchor));

                return;
            }

            // Only the leading request action name is swapped. For example, an
            // end of "R.Body.Id" for request action R becomes "<client>.Input.Body.Id".
            dataflow.Maps.Add(new FlowDocumentItemMap(incoming.Start,
                ReplaceLeadingName(incoming.End, RequestAction.Name,
                    consumptionAction.Name + ".Input"), MapType.Data));
        });

        // Outgoing user anchors now start from the client action; data maps start from its Output.
        DeployedRestApi.Maps.GetAllOutgoingForAction(OkResponseAction.Name, false).ForEach(outgoing =>
        {
            if (outgoing.MapLinkType == MapType.UserAnchor)
            {
                dataflow.Maps.Add(new FlowDocumentItemMap(consumptionAction.Name, outgoing.End, MapType.UserAnchor));

                return;
            }

            var path = new ObjectPath(outgoing.Start);

            // For example, a start of "Ok.ResponseInfo.StatusCode" becomes
            // "<client>.Output.ResponseInfo.StatusCode"; only the last node name is kept, so
            // deeper paths lose their middle nodes.
            if (IsResponseInfoMap(path))
            {
                dataflow.Maps.Add(new FlowDocumentItemMap(
                    $"{consumptionAction.Name}.Output.ResponseInfo" +
                    $".{path.NodeNames.Last()}",
                    outgoing.End, MapType.Data));

                return;
            }

            dataflow.Maps.Add(new FlowDocumentItemMap(
                ReplaceLeadingName(outgoing.Start, OkResponseAction.Name,
                    consumptionAction.Name + ".Output"),
                outgoing.End, MapType.Data));
        });

        // Runs after both map loops, which read maps of the request and response actions from
        // DeployedRestApi.
        _ItemsToDelete.Select(item => item.Name).ForEach(DeployedRestApi.RemoveAction);

        SetSharedConnection(consumptionAction);

        // Runs after the removals, so connection actions that only deleted actions referenced are
        // removed as well.
        ValidateSharedActions();

        dataflow.Actions.AddRange(DeployedRestApi.Actions);
        dataflow.Maps.AddRange(DeployedRestApi.Maps);

        // Must follow the copy, so it also sees the client's Output maps added in this method.
        ReRouteMaps(dataflow, consumptionAction.Name);

        dataflow.AutoLayoutOnNextLoad = true;
        RemoveWorkflowTask(dataflow);

        dataflow.VisualInfo = new()
        {
            UseOrthogonalLinks = true,
            DocumentScale = 1,
            DocumentPosition = (13, 0)
        };
        
        return dataflow;
    }

    /// <summary>
    /// A plain ordinal prefix test with no separator check. ("R.Body.Id", "R", "C.Input") gives
    /// "C.Input.Body.Id"; a path not starting with oldName is returned unchanged.
    /// </summary>
    private static string ReplaceLeadingName(string path, string oldName, string newName)
    {
        return path.StartsWith(oldName, StringComparison.Ordinal)
            ? newName + path.Substring(oldName.Length)
            : path;
    }

    private void SetSharedConnection(FlowDocumentItemAction api)
    {
        var sharedConnectionName = GetSharedConnectionName();
        
        var restOpenApiData = (DataflowItemDataRestOpenApi)api.ItemData;

        restOpenApiData.SharedConnectionName = sharedConnectionName;
        // GetSharedConnectionName returns one of two non-empty names, so this is always set to
        // true.
        restOpenApiData.SharingConnection = !string.IsNullOrEmpty(sharedConnectionName);
    }

    /// <summary>
    /// Async endpoints share "AsyncTestFlowConnection"; every other request type shares
    /// "SyncTestFlowConnection".
    /// </summary>
    private string GetSharedConnectionName()
    {
        return DeployedApiEndpoint.RequestType == RequestProcessingType.Async
            ? "AsyncTestFlowConnection"
            : "SyncTestFlowConnection";
    }

    private static bool IsRequestInfoMap(FlowDocumentItemMap incoming)
    {
        return incoming.EndPath.Meta?.Name == "RequestInfo";
    }

    private void RemoveWorkflowTask(DataflowDocument dataflow)
    {
        dataflow.Actions.RemoveAll(action => action.TemplateType == FlowActionTemplateType.WorkflowAction);
    }

    /// <summary>
    /// "Ok.ResponseInfo.Status" has three nodes with "ResponseInfo" second, so it matches;
    /// "Ok.ResponseInfo" has only two and does not.
    /// </summary>
    private bool IsResponseInfoMap(ObjectPath path)
    {
        return path.NodeNames.Count() > 2 && path.NodeNames.GetAt(1) == "ResponseInfo";
    }

    /// <summary>
    /// Copies method, resource, content types, parameters and layouts from the deployed endpoint
    /// and its request and response items into a new client action.
    /// </summary>
    private FlowDocumentItemAction GetRestClientAction()
    {
        var action = new FlowDocumentItemAction("OpenApiClient", "ApiFlow");

        var itemData = (DataflowItemDataRestOpenApi)action.ItemData;

        var openApiRestClientLayoutHandler = new RestClientLayoutHandler(itemData);

        itemData.BaseUrl = new EndpointBaseUrl().GetHostUrl(IsAsync, false);
        itemData.RestMethod = DeployedApiEndpoint.RestMethod;
        itemData.Resource = DeployedApiEndpoint?.Resource;
        itemData.InputContentType = Request.ContentType;
        itemData.OutputContentType = Response.ContentType;
        itemData.RestParameters = Request.Parameters.RequestParameters();
        itemData.RequestFormat = Request.RequestFormat;
        itemData.HeaderNames = HeaderNames(Request.Parameters);

        itemData.InputLayout = GetInputLayout();
        itemData.RequestLayout = itemData.InputLayout;
        itemData.InputLayout.Name = "Body";

        // The handler is told about the input layout only after both layouts and the "Body" name
        // are set.
        openApiRestClientLayoutHandler.AfterInputLayoutChanged();

        itemData.ResponseText = Response.ResponseText;
        itemData.OutputLayout = GetOutputLayout();
        itemData.RestApiResponses = GetRestApiResponses(itemData.OutputLayout);
        itemData.ResponseLayoutOptions = Response.BuildResponseLayoutOptions();

        // Runs after ResponseLayoutOptions is built, so the extra response fields are not lost.
        AddMissingFields(itemData);

        openApiRestClientLayoutHandler.AfterOutputLayoutChanged();

        // Runs after the output layout is final; for paginated responses it also adds a cursor
        // parameter.
        itemData.PaginationFields = GetPaginationInfo(itemData);

        AddSortParam(itemData);
        return action;
    }

    /// <summary>
    /// Adds a string "sort_by" parameter when at least one apply-query-params action in the
    /// deployed document has ApplySort set; otherwise it leaves the parameters unchanged.
    /// </summary>
    private void AddSortParam(DataflowItemDataRestOpenApi itemData)
    {
        var queryParamActions = DeployedRestApi.Actions.Where(action => action.ItemData is DataflowItemDataApplyQueryParams);

        if (!queryParamActions.Any())
            return;

        var hasSort = queryParamActions.Any(x => (x.ItemData as DataflowItemDataApplyQueryParams).ApplySort);

        if (hasSort)
            itemData.RestParameters.Add(new()
            {
                Name = "sort_by", DataType = DataType.String
            });
    }

    /// <summary>
    /// Returns null for non-paginated responses. Otherwise it inserts the cursor parameter and
    /// reads pages until the end, taking the next cursor from "Body.root.Cursor".
    /// </summary>
    private PaginationFieldsBase GetPaginationInfo(DataflowItemDataRestOpenApi openApi)
    {
        if (!Response.CanPaginate())
        {
            return null;
        }

        openApi.RestParameters.InsertCursor();

        return new PaginationFieldsCursor
        {
            ReadTillEnd = true,
            CursorRecievedParameterPath = "Body.root.Cursor",
            CursorParameterName = "Cursor"
        };
    }

    /// <summary>
    /// Rewrites the start of each Body data map leaving the client action; non-Body maps are left
    /// as they are.
    /// </summary>
    private void ReRouteMaps(DataflowDocument dataflow, string name)
    {
        dataflow.Maps.GetAllOutgoingForAction(name, true).ForEach(x =>
        {
            var path = new ObjectPath(x.Start);

            if (IsBodyMap(path))
            {
                x.Start = GetOutboundMapStart(path);
            }
        });
    }

    /// <summary>
    /// When paginating, "C.Output.Body.root.Id" (nodes C, Output, Body, root, Id) gets "Data"
    /// inserted at index 4, giving "C.Output.Body.root.Data.Id". IsBodyMap guarantees at least four
    /// nodes, so the index is valid.
    /// </summary>
    private string GetOutboundMapStart(ObjectPath path)
    {
        if (!Response.CanPaginate())
            return path.ToString();

        path.Nodes.Insert(4, new()
        {
            Name = "Data"
        });

        return path.ToString();
    }

    /// <summary>
    /// Node 2 must be "Body" and the path must have more than three nodes, as in
    /// "C.Output.Body.root".
    /// </summary>
    private static bool IsBodyMap(ObjectPath path)
    {
        return path != null && path.NodeNames.Count() > 3 && path.NodeNames.GetAt(2) == "Body";
    }

    /// <summary>
    /// Yields exactly one response entry, built from a new meta object created from the output
    /// layout.
    /// </summary>
    private List<RestResponse> GetRestApiResponses(BaseLayout layout)
    {
        var restResponses = new List<RestResponse>();

        var okResponse = new RestResponse
        {
            ResponseMeta = layout.Meta.CreateMetaObject()
        };

        restResponses.Add(okResponse);

        return restResponses;
    }

    private BaseLayout GetOutputLayout()
    {
        var outboundLayout = GetOutboundMeta();

        outboundLayout.Name = "Body";

        return new RecordLayout(outboundLayout);
    }

    /// <summary>
    /// Body-text responses get a placeholder meta named "Body" instead of the response's own
    /// layout.
    /// </summary>
    private IMetaObject GetOutboundMeta()
    {
        if (Response.UseBodyText)
        {
            return RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body");
        }
        return GetCustomOutbound();
    }

    /// <summary>
    /// Paginated responses use the body meta with a cursor added; others use the response's output
    /// layout meta directly.
    /// </summary>
    private IMetaObject GetCustomOutbound()
    {
        if (!Response.CanPaginate())
        {
            return Response.OutputLayout.Meta;
        }
        IMetaObject bodyMetaWithCursor = new RestPublishingLayoutHandler(Response).BodyMetaWithCursor();
        return bodyMetaWithCursor;
    }

    private BaseLayout GetInputLayout()
    {
        var inputLayout = Request.InputLayout.Meta;

        inputLayout.Name = "Body";

        return new RecordLayout(inputLayout);
    }

    /// <summary>
    /// Collects the names of record fields located in the header; other field kinds and locations
    /// are skipped.
    /// </summary>
    private string[] HeaderNames(RecordLayout recordLayout)
    {
        return recordLayout
            .Fields
            .OfType<RecordField>()
            .Where(x => x.ParameterType == RestParameterLocationType.Header)
            .Select(x => x.Name)
            .ToArray();
    }

    /// <summary>
    /// Removes every shared-connection action whose name is not the SharedConnectionName of some
    /// action still in the deployed document.
    /// </summary>
    private void ValidateSharedActions()
    {
        var sharedActions = DeployedRestApi.Actions
            .Where(x => x.ItemData is DataflowItemDataSharedConnection
                or DataflowItemDataSharedRestApiConnection
                or DataflowItemDataSharedWebConnection);

        var actionToRemove = new List<string>();
        var actionInUse = new List<string>();

        // Gathers each distinct connection name referenced by the remaining actions.
        DeployedRestApi.Actions.ForEach(obj =>
        {
            if (obj.ItemData is IContainsReferenceToAction actionWithSharedConnection)
            {
                var connectionName = actionWithSharedConnection.SharedConnectionName;

                if (!actionInUse.Contains(connectionName))
                {
                    actionInUse.Add(connectionName);
                }
            }
        });

        sharedActions.ForEach(obj =>
        {
            if (!actionInUse.Contains(obj.Name) && !actionToRemove.Contains(obj.Name))
            {
                actionToRemove.Add(obj.Name);
            }
        });

        actionToRemove.ForEach(DeployedRestApi.RemoveAction);
    }

    private void AddMissingFields(DataflowItemDataRestOpenApi apiItemData)
    {
        apiItemData.ResponseLayoutOptions.IncludeResponseUrl = true;
        apiItemData.ResponseLayoutOptions.IncludeResponseHeaders = true;
        apiItemData.ResponseLayoutOptions.IncludeHttpStatusDescription = true;
    }

    /// <summary>
    /// If the chain has no request or response action, the casts below hit a null action and throw;
    /// GenerateTestFlow reports this as an error.
    /// </summary>
    private DataflowChain BuildApiFlowChain()
    {
        var chain = new DataflowChainBuilder(DeployedRestApi, null).Build(false);

        RequestAction = GetItemOfType<DataflowItemDataRestRequest>(chain);
        Request = (DataflowItemDataRestRequest)RequestAction.ItemData;

        OkResponseAction = GetOk(chain);
        Response = (DataflowItemDataRestResponse)OkResponseAction.ItemData;
        OtherResponses = GetOtherResponses(chain).ToList();

        IsAsync = DeployedApiEndpoint.RequestType == RequestProcessingType.Async;
        IsPlot = IsPlotDoc();

        return chain;
    }

    /// <summary>
    /// A document counts as a plot only if plot details exist and have a non-blank name.
    /// </summary>
    private bool IsPlotDoc()
    {
        var plotDetails = PlotHelper.GetPlotDetails(DeployedRestApi);
        return plotDetails is not null && !string.IsNullOrWhiteSpace(plotDetails.PlotName);
    }

    /// <summary>
    /// Returns the first chain action whose ItemData is a T, or null if there is none.
    /// </summary>
    static FlowDocumentItemAction GetItemOfType<T>(DataflowChain chain)
    {
        return chain.AllItems
            .FirstOrDefault(item => item.Action.ItemData is T)?.Action;
    }

    /// <summary>
    /// Empty when there is no OK action; otherwise every other response action in the chain.
    /// </summary>
    private IEnumerable<FlowDocumentItemAction> GetOtherResponses(DataflowChain chain)
    {
        if (OkResponseAction == null)
        {
            return [];
        }
        return chain
            .AllItems.Actions
            .Where(action => action.Name != OkResponseAction.Name &&
                action.ItemData is DataflowItemDataRestResponse);
    }

    /// <summary>
    /// Prefers a response with HTTP 200 and falls back to the first response of any status; returns
    /// null if the chain has none.
    /// </summary>
    private FlowDocumentItemAction GetOk(DataflowChain chain)
    {
        var success = chain.AllItems
            .Actions
            .FirstOrDefault(action => action.ItemData is DataflowItemDataRestResponse response &&
                response.HttpStatusCode == HttpStatusCode.OK);

        return success ?? chain.AllItems
            .Actions
            .FirstOrDefault(action => action.ItemData is DataflowItemDataRestResponse);
    }

    /// <summary>
    /// Kept actions are the request's dependees and the OK response's dependents. Their shared
    /// connections are recorded, and every other chain action is marked for deletion.
    /// </summary>
    private void PrepareActionItemsToDelete(DataflowChain chain)
    {
        var dependentsOfOkayResponse = GetDependentsOfOkayResponse(chain);
        var dependeesOfRequest = chain.Graph.GetDependsOnActionsWithMappedSingelton(RequestAction.Name, true);

        PrepareSharedConnections(dependentsOfOkayResponse, dependeesOfRequest);

        RemoveExtraActions(chain, dependentsOfOkayResponse, dependeesOfRequest);
    }

    /// <summary>
    /// Starts from the OK response's direct dependents and walks outward through their own
    /// dependents. It excludes response actions as starting targets and stops at the request.
    /// </summary>
    private IEnumerable<FlowDocumentItemAction> GetDependentsOfOkayResponse(DataflowChain chain)
    {
        var directDepdents = chain.Graph.GetDependentActions(OkResponseAction.Name, true);
        var indirectDepdents = new List<FlowDocumentItemAction>();
        var namesOfOutputActions = OtherResponses.Select(x => x.Name).ToList();

        namesOfOutputActions.Add(OkResponseAction.Name);

        void AddIndirectDependent(FlowDocumentItemAction action)
        {
            // Stops at actions already collected and at the request, which ends the recursion on
            // cycles and keeps the walk from crossing back into the request side.
            if (directDepdents.Contains(action) || indirectDepdents.Contains(action) || action.Name == Request.Name)
            {
                return;
            }

            indirectDepdents.Add(action);

            // Names collected so far are passed in, so the next step of the walk does not return
            // them again.
            chain.Graph.GetDirectDepdents(action.Name, indirectDepdents.Select(x => x.Name).ToList())
                .ForEach(AddIndirectDependent);
        }

        directDepdents.Select(x => x.Name).ForEach(name =>
        {
            var direcltyDependent = chain.Graph.GetDirectDepdents(name, namesOfOutputActions);

            direcltyDependent.ForEach(AddIndirectDependent);
        });


        return directDepdents.Concat(indirectDepdents);
    }

    private void PrepareSharedConnections(IEnumerable<FlowDocumentItemAction> dependentsOfOkayResponse,
        IEnumerable<FlowDocumentItemAction> dependeesOfRequest)
    {
        foreach (var action in dependentsOfOkayResponse.Concat(dependeesOfRequest))
        {
            if (action.ItemData is IContainsReferenceToAction
                {
                    SharingConnection: true,
                } item)
            {
                _UsedSharedActions.Add(item.Name);
            }
        }
    }

    /// <summary>
    /// Every chain action outside the kept sets, plus every dependent of a non-OK response, is
    /// passed to AddToRemove.
    /// </summary>
    private void RemoveExtraActions(DataflowChain chain, IEnumerable<FlowDocumentItemAction> dependentsOfResponse,
        IEnumerable<FlowDocumentItemAction> dependeesOfRequest)
    {
        var actionsToRemove = new List<FlowDocumentItemAction>();

        chain.AllItems.ForEach(i => actionsToRemove.Add(i.Action));

        actionsToRemove.RemoveAll(a => dependeesOfRequest.Contains(a) || dependentsOfResponse.Contains(a));
        var extraOtherResponses = OtherResponses
            .SelectMany(a => chain.Graph.GetDependentActions(a.Name, true));

        actionsToRemove.ForEach(AddToRemove);
        extraOtherResponses.ForEach(AddToRemove);
    }

    /// <summary>
    /// Parameter actions and resource-template actions are never marked for deletion.
    /// </summary>
    private void AddToRemove(FlowDocumentItemAction action)
    {
        if (action.ItemData is DataflowItemDataParameter || action.TemplateType == FlowActionTemplateType.Resource)
        {
            return;
        }

        _ItemsToDelete.Add(action);
    }
}
