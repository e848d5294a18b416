/*
 * Edits an RDataflowDocument in place into its deployed form. The constructor builds a
 * DataflowChain once and takes the first REST request item and the REST response items. Build
 * validates them, runs ModifyFlow to strip actions and maps, then stores map-optimization info. If
 * validation fails, ErrorInfo is set and the document is left unchanged.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using DataflowItemDataRestResponse = Selmerel.DataTransfer.REST.DataflowItemDataRestResponse;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.DataTransfer;

public partial class RDataflowBuilder
{
    private readonly DataflowChain Chain;
    public readonly DataflowItemDataRestRequest? Request;
    private readonly IEnumerable<DataflowItemDataRestResponse>? Responses;
    public readonly RDataflowDocument Document;
    public ErrorInfo? ErrorInfo;
    
    private readonly HashSet<string> ActionsToDelete;

    public RDataflowBuilder(RDataflowDocument document)
    {
        Document = document;
        ErrorInfo = null;
        Chain = new DataflowChainBuilder(document, null).Build();
        Request = Chain.AllItems.Select(item => item.Action.ItemData).OfType<DataflowItemDataRestRequest>()
            .FirstOrDefault();
        // This is a deferred LINQ query, so Validate's Count and ModifyFlow's ForEach each
        // enumerate Chain.AllItems again.
        Responses = Chain.AllItems.Select(item => item.Action.ItemData).OfType<DataflowItemDataRestResponse>();
        ActionsToDelete = new HashSet<string>();
    }

    public void Build()
    {
        Validate();
        // Stops before ModifyFlow, which reads Request.Name and would otherwise run on an
        // unvalidated flow.
        if (ErrorInfo is not null) return;
        ModifyFlow();
        OptimizeGraph();
    }

    private void Validate()
    {
        if (Request == null)
            ErrorInfo = new ErrorInfo(string.Format(Messages.APIflowVerifation_forRestRequestObject.Text, 0));

        // This check runs after the request check, so when both are missing the response message
        // is the one kept.
        if (Responses == null || Responses?.Count() == 0)
            ErrorInfo = new ErrorInfo(string.Format(Messages.APIflowVerifation_forRestResponseObject.Text, 0));
    }

    private void ModifyFlow()
    {
        var leftOfRequest = GetLeftOfRequest();
        // Actions upstream of the request, except Context actions, are dropped first.
        leftOfRequest?.Select(item => item.Name).ForEach(Document.RemoveAction);
        Responses.ForEach(ResolveResponse);
        ActionsToDelete.ForEach(Document.RemoveAction);
        Document.ResetMetaObjects();
        Document.RemoveInvalidMaps();
        Document.Actions.RemoveAll(en => en.ItemData is IFlowItemDataAnnotation);
        Document.Actions.Where(act => act.ItemData is IDonotSupportPushdown)
            .ForEach(act => act.DoNotPushdown = true);
        Document.IsDeployed = true;
        RemoveRequestMaps();
    }

    private IEnumerable<FlowDocumentItemAction>? GetLeftOfRequest()
    {
        return Chain.Graph.GetDependsOnActions(Request.Name).Where(action =>
            action.TemplateType != FlowActionTemplateType.Context);
    }

    private void RemoveRequestMaps()
    {
        Document.Maps.RemoveAll(mp => mp.TopEndNode == Request.Name);
    }

    /// <summary>
    /// Marks every action dependent on the response for deletion, then spares those the response
    /// depends on through a mapped singleton. The set is shared across responses, so a later
    /// response can mark an action that an earlier one spared.
    /// </summary>
    private void ResolveResponse(DataflowItemDataRestResponse response)
    {
        Chain.Graph.GetDependentActions(response.Name, true).ForEach(item => { ActionsToDelete.Add(item.Name); });

        Chain.Graph.GetDependsOnActionsWithMappedSingelton(response.Name)
            .ForEach(item => { ActionsToDelete.Remove(item.Name); });
        Request!.ActionRole = response.ActionRole = FlowActionRole.Normal;
    }


    private void OptimizeGraph()
    {
        // Chain.Graph was built in the constructor, before ModifyFlow's edits, so the optimizer
        // sees the original graph.
        var optimizer = new RestExpressionMapOptimizer(Document, Chain.Graph);
        Document.MapsOptimizationInfo = optimizer.BackTrackingInfo;
    }
}
