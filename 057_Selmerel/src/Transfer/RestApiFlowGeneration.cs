/*
 * Builds a test dataflow for a deployed REST endpoint and returns it serialized, plus API
 * connection info when not in bulk mode. GenerateTestFlow runs Load, VerifyLoad and
 * StartGenerationTask in that order, and any exception becomes the response's ErrorInfo.
 * BuildApiFlowChain fills the request, OK-response and other-response fields that every later step
 * reads, and PrepareActionItemsToDelete then picks the chain actions to drop. CreateDataflow adds
 * a REST client action that calls the endpoint and moves onto it the maps that ended at the
 * request or started at the OK response. It then removes the picked actions and unused shared
 * connections from the loaded flow and copies what remains into the new document. Whether the
 * response can paginate decides the output body meta, the cursor parameter and a Data node in
 * outgoing body map paths.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Persistence;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using DataflowItemDataRestResponse = Selmerel.DataTransfer.REST.DataflowItemDataRestResponse;
using DataflowItemDataSharedRestApiConnection = Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection;

namespace Selmerel.Transfer
{
    public class RestApiFlowGeneration : IRestTestFlowGeneration
    {
        /// <summary>
        /// Flow loaded from the deployment; generation removes actions from it before its actions
        /// and maps are copied into TestFlow.
        /// </summary>
        private RDataflowDocument DeployedRestApi;
        private DataflowDocument TestFlow;
        private Endpoint DeployedApiDetails;
        /// <summary>
        /// A set, so an action reached both as an unneeded chain item and as a dependent of another
        /// response is queued once.
        /// </summary>
        private readonly HashSet<FlowDocumentItemAction> _ItemsToDelete = new HashSet<FlowDocumentItemAction>();
        private bool IsBulkGeneration;
        /// <summary>
        /// Request action and OK response found by BuildApiFlowChain; map rewiring and dependency
        /// searches are keyed on their names.
        /// </summary>
        private FlowDocumentItemAction RequestAction;
        private FlowDocumentItemAction OkResponseAction;
        private DataflowItemDataRestRequest Request;
        private DataflowItemDataRestResponse Response;
        /// <summary>
        /// Response actions in the chain other than the one chosen as OK; their dependents are
        /// always queued for deletion.
        /// </summary>
        private List<FlowDocumentItemAction> OtherResponses;
        /// <summary>
        /// Static, so the value set by the latest BuildApiFlowChain call on any instance is what
        /// GetRestClientAction passes to GetHostUrl.
        /// </summary>
        static bool IsAsync;
        private bool IsPlot;
        private List<string> _UsedSharedActions = new List<string>();

        /// <summary>
        /// In bulk mode the response carries only the test flow, without the connection info.
        /// </summary>
        public RestApiFlowGeneration(Endpoint detail, bool isBulkGeneration)
        {
            IsBulkGeneration = isBulkGeneration;
            DeployedApiDetails = detail;
        }

        /// <summary>
        /// On success Result holds the flow; on any failure in loading, checking or generating,
        /// Result stays unset and ErrorInfo wraps the exception.
        /// </summary>
        public Response<TestflowGenerationResponse> GenerateTestFlow()
        {
            var resp = new Response<TestflowGenerationResponse>();

            try
            {
                Load();
                VerifyLoad();

                StartGenerationTask();
                resp.Result = BuildResponse();
            }
            catch (Exception e)
            {
                resp.ErrorInfo = new ErrorInfo(e);
            }

            return resp;
        }

        private TestflowGenerationResponse BuildResponse()
        {
            var response = new TestflowGenerationResponse();

            AddTestflow(response);

            // Connection info is added per endpoint only outside bulk generation.
            if (!IsBulkGeneration)
                AddConnection(response);

            return response;
        }

        private void AddConnection(TestflowGenerationResponse response)
        {
            response.AddConnection(new Selmerel.DataTransfer.REST.REST_Flows.RestConnectionInfoBuilder(DeployedApiDetails).GetApiConnectInfo());
        }

        private void AddTestflow(TestflowGenerationResponse response)
        {
            // A null TestFlow passes a null serialized flow to the result.
            response.AddTestflow(new TestFlowGenerationResult(DeployedApiDetails, TestFlow?.Serialize()));
        }


        /// <summary>
        /// Looks up the deployment serving the endpoint, waiting on the async call's Result, then
        /// loads the flow at the endpoint's relative path; a null FlowPath passes a null path.
        /// </summary>
        protected virtual void Load()
        {
            var deploymentId = JaldaLinContext.Client.Servers.CurrentAsync.LoadDeploymentIdForEndpointPath(DeployedApiDetails).Result;
            DeployedRestApi = new DeploymentPersister().LoadApiFlowFromDeployment(deploymentId, DeployedApiDetails.FlowPath?.RelativePath);
        }
        protected virtual void VerifyLoad()
        {
            // The localized exception is caught in GenerateTestFlow and returned as ErrorInfo.
            if (DeployedRestApi == null)
                throw new System.Exception(Localizable.Messages.FlowNotFoundInDeployment.Text);
        }

        /// <summary>
        /// BuildApiFlowChain must run first because PrepareActionItemsToDelete and CreateDataflow
        /// read the request and response fields it sets.
        /// </summary>
        protected virtual void StartGenerationTask()
        {
            var chain = BuildApiFlowChain();
            // Only queues actions here; they are removed from DeployedRestApi inside
            // CreateDataflow, after maps to the request and OK response have been read.
            PrepareActionItemsToDelete(chain);

            TestFlow = CreateDataflow();
            TestFlow.ResetMetaObjects();
            TestFlow.RemoveInvalidMaps();
        }

        /// <summary>
        /// Maps are read from the request and OK response before queued actions are removed, so
        /// their links survive the removal. Only then are the remaining actions and maps copied in
        /// and the outgoing body maps rerouted.
        /// </summary>
        private DataflowDocument CreateDataflow()
        {
            var dataflow = new DataflowDocument();

            FlowDocumentItemAction consumptionAction = null;
            consumptionAction = GetRestClientAction();
            
            dataflow.AddAction(consumptionAction, new FlowDocumentTransaction()
            {
                Description = string.Format(Localizable.Strings.AddP0, consumptionAction.Name)
            });

            DeployedRestApi.Maps.GetAllIncomingForAction(RequestAction.Name).ForEach(incoming =>
                
                {
                    // Maps into the request's RequestInfo are dropped and not moved to the client
                    // action.
                    if (IsRequestInfoMap(incoming)) 
                        return;

                    // Anchor links keep their start and are attached to the client action as a
                    // whole, with no field path.
                    if (incoming.MapLinkType == MapType.UserAnchor)
                    {
                        dataflow.Maps.Add(new FlowDocumentItemMap(incoming.Start, consumptionAction.Name, MapType.UserAnchor));
                        return;
                    }
                    // The map ends at the request, so its path starts with the request name; only
                    // that leading name is replaced, so field names that contain the same text keep
                    // their names.
                    dataflow.Maps.Add(new FlowDocumentItemMap(incoming.Start, consumptionAction.Name + ".Input" + incoming.End.Substring(RequestAction.Name.Length)));
                });
            
            // Rewires maps leaving the OK response so they start at the client action's Output
            // instead.
            DeployedRestApi.Maps.GetAllOutgoingForAction(OkResponseAction.Name).ForEach(outgoing =>
                
                {
                    if (outgoing.MapLinkType == MapType.UserAnchor)
                    {
                        dataflow.Maps.Add(new FlowDocumentItemMap(consumptionAction.Name, outgoing.End, MapType.UserAnchor));
                        return;
                    }

                    var path = new ObjectPath(outgoing.Start);

                    // For example, with the client action named C, a start path of
                    // Ok.ResponseInfo.StatusCode becomes C.Output.ResponseInfo.StatusCode; only
                    // the last node is kept after ResponseInfo.
                    if (IsResponseInfoMap(path))
                    {
                        dataflow.Maps.Add(new FlowDocumentItemMap($"{consumptionAction.Name}.{"Output"}.{"ResponseInfo"}.{path.NodeNames.Last()}", outgoing.End));
                        return;
                    }

                    // The map starts at the OK response, so its path starts with the response name;
                    // only that leading name is replaced, so field names that contain the same text
                    // keep their names.
                    dataflow.Maps.Add(new FlowDocumentItemMap(consumptionAction.Name + ".Output" + outgoing.Start.Substring(OkResponseAction.Name.Length), outgoing.End));
                });

            // Removes every queued action from the loaded flow before its actions and maps are
            // copied.
            _ItemsToDelete.Select(item => item.Name)
                .ForEach(DeployedRestApi.RemoveAction);

            SetSharedConnection(consumptionAction);

            // Runs after the queued removals, so shared connections referenced only by removed
            // actions are removed too.
            ValidateSharedActions();

            // The client action was added first; the loaded flow's surviving actions and maps are
            // appended after it.
            dataflow.Actions.AddRange(DeployedRestApi.Actions);
            dataflow.Maps.AddRange(DeployedRestApi.Maps);
           
            // Runs after all maps are in the document, so both rewired and copied maps leaving the
            // client action are checked.
            ReRouteMaps(dataflow, consumptionAction.Name);

            dataflow.AutoLayoutOnNextLoad = true;
            
            // Also removes workflow actions copied from the loaded flow.
            RemoveWorkflowTask(dataflow);
            
            dataflow.VisualInfo = new FlowDiagramView()
            {
                UseOrthogonalLinks = true,
                DocumentScale = 1f,
                DocumentPosition = (13, 0)
            };

            return dataflow;
        }
        /// <summary>
        /// GetSharedConnectionName returns one of two non-empty names, so SharingConnection is
        /// always set to true here.
        /// </summary>
        private void SetSharedConnection(FlowDocumentItemAction api)
        {
            var sharedConnectionName = GetSharedConnectionName();

            ((DataflowItemDataRestOpenApi)api.ItemData).SharedConnectionName = sharedConnectionName;

            ((DataflowItemDataRestOpenApi)api.ItemData).SharingConnection = !string.IsNullOrEmpty(sharedConnectionName);
        }

        /// <summary>
        /// The name depends only on whether the endpoint processes requests asynchronously.
        /// </summary>
        private string GetSharedConnectionName()
        {
            if (DeployedApiDetails.RequestType == RequestProcessingType.Async)
                return "AsyncTestFlowConnection";

            return "SyncTestFlowConnection";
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
        /// True when the path has at least three nodes and the second is ResponseInfo, as in
        /// Ok.ResponseInfo.StatusCode.
        /// </summary>
        private bool IsResponseInfoMap(ObjectPath path)
        {
            return path.NodeNames.Count() > 2 && path.NodeNames.GetAt(1) == "ResponseInfo";
        }

        /// <summary>
        /// Builds the client action from the endpoint details and the deployed request and
        /// response. The handler callbacks run after the layouts they follow are assigned, so they
        /// see the new layouts.
        /// </summary>
        private FlowDocumentItemAction GetRestClientAction()
        {
            var api = new FlowDocumentItemAction("OpenApiClient","ApiFlow");

            var apiItemData = (DataflowItemDataRestOpenApi)api.ItemData;
            var handler = new RestClientLayoutHandler(apiItemData);

            apiItemData.BaseUrl = new EndpointBaseUrl().GetHostUrl(IsAsync, false);
            apiItemData.RestMethod = DeployedApiDetails.RestMethod;
            apiItemData.Resource = DeployedApiDetails?.Resource;
            apiItemData.RestParameters = Request.Parameters.RequestParameters();
            apiItemData.RequestFormat = Request.RequestFormat;
            apiItemData.HeaderNames = HeaderNames(Request.Parameters);

            apiItemData.InputLayout = GetInputLayout();  
            // Request layout is given the same layout object as the input layout.
            apiItemData.RequestLayout = apiItemData.InputLayout; 
            apiItemData.InputLayout.Name = "Body";       
            handler.AfterInputLayoutChanged();                  

            apiItemData.ResponseText = Response.ResponseText;
            apiItemData.OutputLayout = GetOutputLayout();
            apiItemData.RestApiResponses = GetRestApiResponses(apiItemData.OutputLayout);            
            apiItemData.ResponseLayoutOptions = Response.BuildResponseLayoutOptions();
            // Runs after ResponseLayoutOptions is assigned, since that assignment would replace
            // the flags it sets.
            AddMissingFields(apiItemData);
            
            handler.AfterOutputLayoutChanged();

            // Also adds a cursor parameter to RestParameters when the response can paginate.
            apiItemData.PaginationFields = GetPaginationInfo(apiItemData);

            AddSortParam(apiItemData);

            return api;
        }

        private void AddSortParam(DataflowItemDataRestOpenApi itemData)
        {
            var applyQueryParams = DeployedRestApi.Actions.Where(action => action.ItemData is DataflowItemDataApplyQueryParams);

            if (!applyQueryParams.Any())
                return;

            // Adds a single sort_by string parameter when at least one apply-query-params action
            // in the loaded flow has ApplySort set, however many have it.
            if (applyQueryParams.Any(x => (x.ItemData as DataflowItemDataApplyQueryParams).ApplySort))
                itemData.RestParameters.Add(new RestParameterProperties()
                {
                    Name = "sort_by",
                    DataType = DataType.String
                });

        }

        /// <summary>
        /// Returns null for a response that cannot paginate. Otherwise it sets cursor paging to
        /// read until the end, taking the next cursor from Body.root.Cursor and sending it as the
        /// Cursor parameter.
        /// </summary>
        private Selmerel.DataTransfer.REST.PaginationFieldsBase GetPaginationInfo(DataflowItemDataRestOpenApi openApi)
        {
            if (!Response.CanPaginate())
                return null;

            openApi.RestParameters.InsertCursor();

            return new Selmerel.DataTransfer.REST.PaginationFieldsCursor()
            {
                ReadTillEnd = true,
                CursorRecievedParameterPath = "Body.root.Cursor",
                CursorParameterName = "Cursor"
            };
        }

        /// <summary>
        /// Only maps whose start path has Body as its third node are changed.
        /// </summary>
        private void ReRouteMaps(DataflowDocument dataflow, string name)
        {
            dataflow.Maps.GetAllOutgoingForAction(name, true).ForEach(x =>
            {
                var path = new ObjectPath(x.Start);

                if (IsBodyMap(path))
                    x.Start = GetOutboundMapStart(path);
            });
        }

        private string GetOutboundMapStart(ObjectPath path)
        {
            if (!Response.CanPaginate())
                return path.ToString();

            // Adds a Data node at position four, so C, Output, Body, root, Name becomes C, Output,
            // Body, root, Data, Name, matching the body meta built with a cursor.
            path.Nodes.Insert(4, 
                new ObjectPathNode()
                {
                    Name = "Data"
                });

            return path.ToString();
        }

        /// <summary>
        /// Needs more than three nodes, so the client action, Output, Body and at least one field
        /// below Body.
        /// </summary>
        private static bool IsBodyMap(ObjectPath path)
        {
            return path != null && path.NodeNames.Count() > 3 && path.NodeNames.GetAt(2) == "Body";
        }

        private List<RestResponse> GetRestApiResponses(BaseLayout layout)
        {
            var responses = new List<RestResponse>();

            var response = new RestResponse
            {
                ResponseMeta = layout.Meta.CreateMetaObject()
            };

            responses.Add(response);

            return responses;
        }

        private BaseLayout GetOutputLayout()
        {
            var meta = GetOutboundMeta();

            meta.Name = "Body";

            return new RecordLayout(meta);
        }

        /// <summary>
        /// When the response uses body text, the output is a placeholder Body meta instead of the
        /// response's own layout.
        /// </summary>
        private IMetaObject GetOutboundMeta()
        {
            if (Response.UseBodyText)
                return RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body");

            return GetCustomOutbound();
        }

        private IMetaObject GetCustomOutbound()
        {
            if (!Response.CanPaginate())
                return Response.OutputLayout.Meta;

            var handler = new RestPublishingLayoutHandler(Response);
            return handler.BodyMetaWithCursor();  
        }

        private BaseLayout GetInputLayout()
        {
            var meta = Request.InputLayout.Meta;

            meta.Name = "Body";

            return new RecordLayout(meta);
        }

        /// <summary>
        /// Collects the names of request fields located in HTTP headers; fields that are not
        /// RecordField are skipped.
        /// </summary>
        private string[] HeaderNames(RecordLayout recordLayout)
        {
            return  recordLayout.Fields.OfType<RecordField>()
                     .Where(x => x.ParameterType == RestParameterLocationType.HttpHeader)
                        .Select(x => x.Name).ToArray();
        }

        /// <summary>
        /// Removes every shared connection action in the loaded flow whose name is not the
        /// SharedConnectionName of some action that references a shared connection.
        /// </summary>
        private void ValidateSharedActions()
        {
            var actions = DeployedRestApi.Actions
                            .Where(x => x.ItemData is DataflowItemDataSharedConnection ||
                            x.ItemData is DataflowItemDataSharedRestApiConnection ||
                            x.ItemData is DataflowItemDataSharedWebConnection);
            var actionToRemove = new List<string>();

            var actionInUse = new List<string>();

            DeployedRestApi.Actions.ForEach(obj =>
            {
                if (obj.ItemData is IContainsReferenceToAction action)
                {
                    var sharedConName = action.SharedConnectionName;

                    if (!actionInUse.Contains(sharedConName))
                        actionInUse.Add(sharedConName);
                }
            });

            // The Contains check keeps duplicate action names from being queued twice.
            actions.ForEach(obj =>
            {
                if (!actionInUse.Contains(obj.Name) && !actionToRemove.Contains(obj.Name))
                    actionToRemove.Add(obj.Name);
            });

            actionToRemove.ForEach(DeployedRestApi.RemoveAction);
        }

        /// <summary>
        /// Turns on the response URL, response headers and HTTP status description in the client
        /// action's response layout.
        /// </summary>
        private void AddMissingFields(DataflowItemDataRestOpenApi apiItemData)
        {
            apiItemData.ResponseLayoutOptions.IncludeResponseUrl = true;
            apiItemData.ResponseLayoutOptions.IncludeResponseHeaders = true;
            apiItemData.ResponseLayoutOptions.IncludeHttpStatusDescription = true;
        }
        /// <summary>
        /// Takes the first request action in the chain and the OK response. If either is null,
        /// reading its ItemData throws and GenerateTestFlow returns the error.
        /// </summary>
        private DataflowChain BuildApiFlowChain()
        {
            var chain = new DataflowChainBuilder(DeployedRestApi).Build();
            RequestAction = GetItemOfType<DataflowItemDataRestRequest>(chain);
            Request = (DataflowItemDataRestRequest)RequestAction.ItemData;
            OkResponseAction = GetOk(chain);
            Response = (DataflowItemDataRestResponse)OkResponseAction.ItemData;
            OtherResponses = GetOtherResponses(chain).ToList();
            IsAsync = DeployedApiDetails.RequestType == RequestProcessingType.Async;
            IsPlot = IsPlotDoc();
            return chain;
        }
        private bool IsPlotDoc()
        {
            var plotDetails = PlotHelper.GetPlotDetails(DeployedRestApi);

            return plotDetails != null && !string.IsNullOrWhiteSpace(plotDetails.PlotName);
        }
        private static FlowDocumentItemAction GetItemOfType<T>(DataflowChain chain)
        {
            return chain.AllItems.FirstOrDefault(item => item.Action.ItemData is T)?.Action;
        }

        private IEnumerable<FlowDocumentItemAction> GetOtherResponses(DataflowChain chain)
        {
            if (OkResponseAction == null)
                return Array.Empty<FlowDocumentItemAction>();

            return chain.AllItems.Actions.Where(action => 
                action.Name != OkResponseAction.Name &&
                action.ItemData is DataflowItemDataRestResponse);
        }

        /// <summary>
        /// Prefers a response whose status code is 200 OK; otherwise takes the first response of
        /// any status; with no response in the chain it returns null.
        /// </summary>
        private FlowDocumentItemAction GetOk(DataflowChain chain)
        {
            var ok = chain.AllItems.Actions.FirstOrDefault(action => action.ItemData is DataflowItemDataRestResponse { HttpStatusCode: System.Net.HttpStatusCode.OK });

            ok ??= chain.AllItems.Actions.FirstOrDefault(action => action.ItemData is DataflowItemDataRestResponse);
            return ok;
        }

        /// <summary>
        /// Actions that feed the request or follow the OK response are kept, and the rest of the
        /// chain is queued for deletion.
        /// </summary>
        private void PrepareActionItemsToDelete(DataflowChain chain)
        {
            var dependentsOfOkayResponse = GetDependentsOfOkayResponse(chain);
            var dependeesOfRequest = chain.Graph.GetDependsOnActionsWithMappedSingelton(RequestAction.Name);

            PrepareSharedConnections(dependentsOfOkayResponse, dependeesOfRequest);

            RemoveExtraActions(chain, dependentsOfOkayResponse, dependeesOfRequest);
        }

        /// <summary>
        /// Returns the OK response's direct dependents followed by the further dependents found
        /// from them.
        /// </summary>
        private IEnumerable<FlowDocumentItemAction> GetDependentsOfOkayResponse(DataflowChain chain)
        {
            var directDepdents = chain.Graph.GetDependentActions(OkResponseAction.Name);
            var indirectDepdents = new List<FlowDocumentItemAction>();

            var namesOfOutputActions = OtherResponses.Select(x => x.Name).ToList();

            namesOfOutputActions.Add(OkResponseAction.Name);

            // Each action is added before its own dependents are searched, so an action already
            // seen is never searched again and cycles end.
            void AddIndirectDependent(FlowDocumentItemAction action)
            {
                // Skips actions already collected and the one whose name matches the request's
                // item name.
                if(directDepdents.Contains(action) || indirectDepdents.Contains(action) || action.Name == Request.Name )
                    return;

                indirectDepdents.Add(action);

                chain.Graph.GetDirectDepdents(action.Name, indirectDepdents.Select(x => x.Name).ToList()).ForEach(AddIndirectDependent);
            }

            // Starts from each direct dependent, passing the names of all response actions to the
            // graph lookup.
            directDepdents.Select(x => x.Name).ForEach(name =>
                chain.Graph.GetDirectDepdents(name, namesOfOutputActions).ForEach(AddIndirectDependent));

            return directDepdents.Concat(indirectDepdents);
        }

        private void PrepareSharedConnections(IEnumerable<FlowDocumentItemAction> dependentsOfOkayResponse, IEnumerable<FlowDocumentItemAction> dependeesOfRequest)
        {
            foreach (var action in dependentsOfOkayResponse.Concat(dependeesOfRequest))
            {
                if (action.ItemData is not IContainsReferenceToAction sharedConnection || !sharedConnection.SharingConnection)
                    continue;

                _UsedSharedActions.Add(sharedConnection.Name);
            }
        }

        /// <summary>
        /// Queues every chain action that neither feeds the request nor depends on the OK response.
        /// </summary>
        private void RemoveExtraActions(DataflowChain chain, IEnumerable<FlowDocumentItemAction> dependentsOfResponse, IEnumerable<FlowDocumentItemAction> dependeesOfRequest)
        {
            var actionsToRemove = new List<FlowDocumentItemAction>();
            chain.AllItems.ForEach(i => actionsToRemove.Add(i.Action));

            actionsToRemove.RemoveAll(a => dependeesOfRequest.Contains(a) || dependentsOfResponse.Contains(a));

            // Dependents of the other responses are queued as well, even when they also depend on
            // the OK response.
            var secondaryResponses = OtherResponses
                                                .SelectMany(a => chain.Graph.GetDependentActions(a.Name));

            actionsToRemove.ForEach(AddToRemove);
            secondaryResponses.ForEach(AddToRemove);
        }

        /// <summary>
        /// Parameter actions and resource-template actions are never queued, so they stay in the
        /// generated flow.
        /// </summary>
        private void AddToRemove(FlowDocumentItemAction action)
        {
            if (action.ItemData is DataflowItemDataParameter || action.TemplateType == FlowActionTemplateType.Resource)
                return;

            _ItemsToDelete.Add(action);
        }
    }
}
