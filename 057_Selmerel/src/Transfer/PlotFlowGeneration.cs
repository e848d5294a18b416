/*
 * Loads a dataflow document from XML, optionally verifies it, and prunes it to one named plot
 * action and the actions it depends on. It then exposes what a plot REST API needs: the plot
 * action, its plot properties, its dependent actions, the start actions and the request parameters
 * derived from them. All of these are computed once in the constructor, in a fixed order, and read
 * later by PlotBuilder through IHasPlotInfo. GeneratePlot logs a trace under the configuration's
 * trace session and then builds the API document.
 */
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Visualization;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

/// <summary>
/// Probes a graph object/plot object (from ensembleml) and extracts relative and end actions, parameters and mapping information
/// </summary>
public class PlotFlowGeneration : IHasPlotInfo, IHasMappingInfo, IHasRequestLayout
{
    /// <summary>
    /// Holds the trace session id from the deployment info, or -1 when there is none. It tags both
    /// the verifier's traces and the generation trace.
    /// </summary>
    private long TraceId;

    public PlotPropertiesBase PlotProperties { get; }
    public IEnumerable<FlowDocumentItemAction> StartActions { get; }
    public IEnumerable<FlowDocumentItemAction> DependentActions { get; }
    public FlowDocument Document { get; }
    public FlowDocumentItemAction PlotAction { get; }
    public RecordLayout RequestLayout { get; }
    private IServerComponentHost Host { get; }
    
    public PlotFlowGeneration
        (IServerComponentHost host, PlotGenerationConfiguration config, string action, bool verify = true)
    {
        Host = host;
        // TraceId must be set before PrepareFlow, because the verifier is created with it.
        SetTraceId(config);

        Document = PrepareFlow(config, verify, action);

        // The named action must survive pruning and be found here, as its Name is read directly on
        // the following lines.
        PlotAction = Document?.Actions?.FirstOrDefault(x => x.Name == action);
        
        PlotProperties = GetPlotProperties();

        var dependencyChainBuilder = new DataflowChainBuilder(Document).Build();
        DependentActions = dependencyChainBuilder.Graph.GetDependsOnActions(PlotAction.Name, true);
        // Start actions need DependentActions to be set already, because SingleStartActions
        // iterates them.
        StartActions = DepedentStartActions(dependencyChainBuilder);

        // Request parameters come from the start actions, so the start actions must be computed
        // first.
        RequestLayout = new RequestMetaGeneration(Document).GetParameters(StartActions);
        VerifyDependents();
    }

    private void VerifyDependents()
    {
        // A plot that depends on another visualization action is rejected with an exception naming
        // both actions.
        var graph = DependentActions?.FirstOrDefault(x => x.TemplateType == FlowActionTemplateType.Visualization);

        if (graph == null)
        {
            return;
        }
        
        throw new Exception(string.Format(Localizable.Strings.CircularPlotsDepdency, PlotAction.Name, graph));
    }

    private void SetTraceId(PlotGenerationConfiguration config)
    {
        TraceId = config.DeploymentInfo?.TraceSessionId ?? -1;
    }

    private DataflowDocument PrepareFlow(PlotGenerationConfiguration config, bool verify, string actionToDeploy)
    {
        var doc = Deserialize(config.DocumentXml);

        if (verify)
        {
            new PlotFlowVerifier(Host, TraceId).VerifyFlow(doc);
        }

        return BuildFlow(doc, actionToDeploy);
    }

    private static DataflowDocument BuildFlow(DataflowDocument doc, string actionToDeploy)
    {
        var dependencyChainBuilder = new DataflowChainBuilder(doc, null).Build(false);
        // The action to deploy is looked up by name in the full, unpruned document.
        var action = doc.Actions[actionToDeploy];
        var dependentActions = dependencyChainBuilder.Graph.GetDependsOnActions(action.Name, true);

        // Remove all actions below the graph action
        doc.Actions.ToList().ForEach(action =>
        {
            if (!dependentActions.Contains(action) && action.Name != actionToDeploy)
            {
                doc.RemoveActionAndRerouteMaps(action.Name);
            }
        });
        
        return doc;
    }

    private PlotPropertiesBase GetPlotProperties()
    {
        return (PlotAction?.ItemData as DataflowItemDataVisualization)?.PlotProperties;
    }

    internal RDataflowDocument GeneratePlot(IServerComponentHost host)
    {
        string actionMessage = string.Format(Localizable.Messages.GeneratingPlotFlow.Text, PlotAction.Name);
        
        ApiFlowDeploymentSupport.AddTrace(Host,
            new TraceItem(actionMessage, TraceSeverity.Regular) { TraceSessionId = TraceId });

        return new PlotBuilder(Host, this).GeneratePlot();
    }
    
    private static DataflowDocument Deserialize(string xml)
    {
        return (DataflowDocument)XmlConverter.XmlToClassObject(xml, typeof(DataflowDocument));
    }
    
    private IEnumerable<FlowDocumentItemAction> DepedentStartActions(DataflowChain chain)
    {
        // With exactly one starting item that is either the plot action itself or a
        // SingleTransformation, the start actions become the root dependents instead. Otherwise
        // every starting item of the chain is used.
        if (chain.StartingItems.Actions.Length == 1)
        {
            var startAction = chain.StartingItems.Actions.First();
            var skipCondition = object.Equals(startAction, PlotAction) ||
                                startAction.TemplateType == FlowActionTemplateType.SingleTransformation;

            if (skipCondition) 
            {
                return SingleStartActions(chain);
            }
        }

        return chain.StartingItems.Actions;
    }

    private IEnumerable<FlowDocumentItemAction> SingleStartActions(DataflowChain chain)
    {
        FlowDocumentActionList depdentsSingle = new FlowDocumentActionList();

        DependentActions.ForEach(action =>
        {
            var dependents = chain.Graph.Dependencies[action.Name].Dependents.Count;
            var dependsOn = chain.Graph.Dependencies[action.Name].DependsOn.Count;
            
            // A root dependent is one that something depends on but that depends on nothing
            // itself. For example, in A to B to Plot, only A qualifies.
            if (dependents > 0 && dependsOn == 0)
            {
                depdentsSingle.Add(action);
            }
        });

        return depdentsSingle;
    }
}
