/*
 * Turns an R dataflow document into a deployed request/response flow. A chain built from the
 * document gives the first REST request and all REST responses. Build then validates that both
 * exist, rewrites the flow and stores the map optimization info, in that order. The rewrite
 * removes the non-context actions the request depends on and the actions downstream of each
 * response, except those marked to keep. It then resets metadata, drops annotations and request
 * maps, and marks the document deployed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using DataflowItemDataRestResponse = Selmerel.DataTransfer.REST.DataflowItemDataRestResponse;

namespace Selmerel.Transfer;


public class RDataflowBuilder : DisposableBase
{
  private readonly DataflowChain Chain;
  public readonly DataflowItemDataRestRequest Request;
  private readonly IEnumerable<DataflowItemDataRestResponse> Responses;
  public readonly RDataflowDocument Document;

  private readonly HashSet<string> ActionsToDelete;
  private readonly HashSet<string> ActionsToKeep = new HashSet<string>();



  /// <summary>
  /// The chain is built once here; Request is null when the chain has no REST request, and
  /// Responses is a query that is evaluated again on each use.
  /// </summary>
  public RDataflowBuilder(RDataflowDocument document)
  {
    this.Document = document;
    Chain = new DataflowChainBuilder(document).Build();
    Request = Chain.AllItems.Select(item => item.Action.ItemData).OfType<DataflowItemDataRestRequest>().FirstOrDefault();
    Responses = Chain.AllItems.Select(item => item.Action.ItemData).OfType<DataflowItemDataRestResponse>();
    ActionsToDelete = new HashSet<string>();
  }



  public void Build()
  {
    Validate();
    ModifyFlow();
    OptimizeGraph();
    
  }

  private void Validate()
  {
    if (Request is null)
    {
        // No REST request was found, so the flow cannot be built.
        throw new Exception(string.Format(Localizable.Messages.APIflowVerifation_forRestRequestObject.Text, 0));
    }

    // The flow needs at least one REST response.
    if (Responses is null || Responses?.Count() == 0)
    {
        throw new Exception(string.Format(Localizable.Messages.APIflowVerifation_forRestResponseObject.Text, 0));
    }
  }

  private void ModifyFlow()
  {
    var actions = GetLeftOfRequest();
    actions?.Select(item => item.Name).ForEach(Document.RemoveAction);

    // Each response only marks names here; nothing is removed until all responses have been
    // handled.
    Responses.ForEach(ResolveResponse);

    // Deletion is deferred so every response has marked names to delete and to keep first.
    ActionsToDelete.ExceptWith(ActionsToKeep);
    ActionsToDelete.ForEach(Document.RemoveAction);

    // After the removals, metadata is reset and maps that no longer resolve are dropped.
    Document.ResetMetaObjects();
    Document.RemoveInvalidMaps();
    
    Document.Actions.RemoveAll(en => en.ItemData is IFlowItemDataAnnotation);
    // Actions whose data does not support pushdown are flagged so that pushdown skips them.
    Document.Actions.Where(act => act.ItemData is IDonotSupportPushdown).ForEach(act => act.DoNotPushdown = true);

    Document.IsDeployed = true;
    RemoveRequestMaps();
  }

  private IEnumerable<FlowDocumentItemAction> GetLeftOfRequest()
  {
    var actions = Chain.Graph.GetDependsOnActions(Request.Name);
    return actions.Where(action => action.TemplateType != FlowActionTemplateType.Context);
  }

  private void RemoveRequestMaps()
  {
    Document.Maps.RemoveAll(mp => mp.TopEndNode == Request.Name);
  }

  /// <summary>
  /// Marks every action that depends on the response for deletion. It also marks the actions with
  /// mapped singletons that the response depends on as kept, and keeping wins over deleting. The
  /// request and the response both get the Normal role.
  /// </summary>
  private void ResolveResponse(DataflowItemDataRestResponse response)
  {
    var responseDependendendentActions = Chain.Graph.GetDependentActions(response.Name, true);
    responseDependendendentActions.ForEach(item => ActionsToDelete.Add(item.Name));
    var requestResponseSingtons = Chain.Graph.GetDependsOnActionsWithMappedSingelton(response.Name, false);
    requestResponseSingtons.ForEach(item => ActionsToKeep.Add(item.Name));
    Request.ActionRole = response.ActionRole = FlowActionRole.Normal;
  }

  private void OptimizeGraph()
  {
    RestExpressionMapOptimizer optimizer = new RestExpressionMapOptimizer(Document, Chain.Graph);
    // The optimizer's backtracking info is stored on the document.
    Document.MapsOptimizationInfo = optimizer.BackTrackingInfo;
  }

}
