/*
 * Assembles the action list for a plot REST API from a plot info. The list holds the plot's
 * dependent actions, with those that are also start actions turned into transformations, then the
 * plot action itself, then a GET RestInput using the info's request layout, and finally a
 * RestOutput.
 */
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class PlotActionGeneration : PlotActionGenerationBase
{
    public IEnumerable<FlowDocumentItemAction> StartActions { get; }
    public IHasPlotInfo GraphInfo { get; }

    public PlotActionGeneration(IServerComponentHost host, IHasPlotInfo info) : base(host)
    {
        GraphInfo = info;
        StartActions = info?.StartActions;
    }

    public override IEnumerable<FlowDocumentItemAction> GetActions()
    {
        var actionList = new FlowDocumentActionList();

        GraphInfo.DependentActions.ForEach(dependent =>
            {
                // A dependent that equals one of the start actions goes through ConvertAction;
                // every other dependent is added unchanged.
                var dependentNew = StartActions.Any(action => object.Equals(action, dependent)) ? ConvertAction(GraphInfo.Document, dependent) : dependent;
                actionList.Add(dependentNew);
            }
        );

        actionList.Add(GraphInfo.PlotAction);

        var pathString = GetResource();

        actionList.Add(PreAppendRestRequest(pathString, GraphInfo?.RequestLayout));
        actionList.Add(AppendRestResponse());
        return actionList;
    }
    
    private string GetResource()
    {
        // The resource is the plot action name, plus the plot title with spaces removed when plot
        // properties exist. For example, Plot1 with title Sales By Region gives
        // Plot1SalesByRegion.
        return GraphInfo?.PlotProperties == null ? GraphInfo?.PlotAction?.Name : GraphInfo?.PlotAction?.Name + GraphInfo?.PlotProperties?.Title.Replace(" ", "").Trim();
    }
}
