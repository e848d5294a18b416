/*
 * For running, regression and preview events, adds to any document the detached functions it
 * calls, subject to CanAddDetachedAction. It then refreshes every action through a
 * FlowDocumentContext that carries the job. Unlike the parameter processor, it resolves no
 * parameter expressions.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestEndpointErrorHandler = Selmerel.DataTransfer.REST.DataflowItemDataRestEndpointErrorHandler;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

internal class SharedActionDocumentProcessor : IDocumentProcessor
{
    public DocumentEvents
        ApplicableEvents => DocumentEvents.Running | DocumentEvents.RegressionBaseline
    | DocumentEvents.RegressionCurrent | DocumentEvents.Preview;

    public bool IsApplicable(FlowDocument document, Job job = null) => true;

    public void Process(FlowDocument document,
                        DocumentEvents documentEvent,
                        Job job,
                        IJobMonitoringInfo info)
    {
        AddDetachedFunctions(document, job);

        // The context is built with the job, which may be null.
        var context = new FlowDocumentContext(document, "ParameterDocumentProcessor", job, null);
        document.Actions.ForEach(context.RefreshSharedAction);
    }

    private void AddDetachedFunctions(FlowDocument document, Job job = null)
    {
        var usedFunctions = document.BuildDetachedFunctionGraph();
        // DistinctBy keeps the first action for each name, so ToDictionary cannot throw on a
        // duplicate name.
        var allFunctions  = document.GetDetachedActions(job?.Archive)
                                    .DistinctBy(item => item.Name)
                                    .ToDictionary(item => item.Name, item => item);

        foreach (var functionUsed in usedFunctions.DollarFunctionsUsed)
        {
            // if it is not added to the document, and we have it, then add it
            if (!document.Actions.Contains(functionUsed)
             && allFunctions.ContainsKey(functionUsed)
             && CanAddDetachedAction(document, allFunctions, functionUsed))
            {
                // The document receives a clone, not the stored detached action.
                var clonedAction = allFunctions[functionUsed].CloneWithXmlSerialization();
                document.Actions.Add(clonedAction);
            }
        }
    }

    private static bool CanAddDetachedAction(FlowDocument document,
                                             Dictionary<string, FlowDocumentItemAction> functions,
                                             string functionUsed)
    {
        // don't add restendpointerrorhandler actions to regular dataflow documents
        return document is not RDataflowDocument || functions[functionUsed].ItemData is not DataflowItemDataRestEndpointErrorHandler;
    }
}
