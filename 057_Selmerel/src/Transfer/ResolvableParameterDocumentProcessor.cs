/*
 * For running, regression and preview events, prepares any flow document by adding the detached
 * functions it calls, cloned from the archive's detached actions, and by refreshing every shared
 * action. When a job is given, it also builds a ParameterContext from the document's variables and
 * resolves parameter expressions on each action that is not a workflow task. IsApplicable accepts
 * every document.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestEndpointErrorHandler = Selmerel.DataTransfer.REST.DataflowItemDataRestEndpointErrorHandler;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

internal class ResolvableParameterDocumentProcessor : IDocumentProcessor
{
    public DocumentEvents
        ApplicableEvents => DocumentEvents.Running | DocumentEvents.RegressionBaseline
    | DocumentEvents.RegressionCurrent | DocumentEvents.Preview;

    public bool IsApplicable(FlowDocument document, Job job = null) => true;

    public void Process(FlowDocument document,
                        DocumentEvents documentEvent,
                        Job job = null,
                        IJobMonitoringInfo info = null)
    {
        AddDetachedFunctions(document, job);

        var context = new FlowDocumentContext(document);
        document.Actions.ForEach(context.RefreshSharedAction);
        // Without a job, processing stops here, so parameter expressions stay unresolved.
        if (job == null) return;

        // A null job trace writer is replaced by TraceWriter.Null. IsApiRuntime is true only for
        // an RDataflowDocument whose IsDeployed is true.
        var paramContext = new ParameterContext
        {
            Interpreter   = new NetInterpreter(document.GetVariables(job.TraceWriter)),
            TraceWriter   = job.TraceWriter ?? TraceWriter.Null,
            Operation     = ParameterOperation.ResolveExpressions,
            RestContext   = document.GetRestContext(),
            IsApiRuntime = document is RDataflowDocument { IsDeployed: true }
        };

        document.Actions.Where(item => !item.IsWorkflowTask)
                .ForEach(item => item.ResolveParameters(paramContext));
    }

    private void AddDetachedFunctions(FlowDocument document, Job job = null)
    {
        var usedFunctions = document.BuildDetachedFunctionGraph();
        // DistinctBy keeps the first action of each name, so ToDictionary cannot throw on a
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
                // A clone is added rather than the stored detached action.
                var clonedAction = allFunctions[functionUsed].CloneWithXmlSerialization();
                document.Actions.Add(clonedAction);
            }
        }
    }

    /// <summary>
    /// True for any RDataflowDocument; for other documents only when the action is not a REST
    /// endpoint error handler.
    /// </summary>
    private static bool CanAddDetachedAction(FlowDocument document,
                                             Dictionary<string, FlowDocumentItemAction> functions,
                                             string functionUsed)
    {
        // don't add restendpointerrorhandler actions to regular dataflow documents
        return document is RDataflowDocument || functions[functionUsed].ItemData is not DataflowItemDataRestEndpointErrorHandler;
    }
}
