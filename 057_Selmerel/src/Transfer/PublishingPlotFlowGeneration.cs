/*
 * Generates three chart REST API documents over the API log table: LineChart, PieChart and
 * BarChart. Each document holds the actions from ActionGenerationPublishingGraphs, followed by the
 * maps built for those actions. Any exception is raised to the host as an error event, and the
 * documents generated before it are still returned.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

public class PublishingPlotFlowGeneration
{
    protected List<RDataflowDocument> PlotsToDeploy;
    protected IServerComponentHost Host { get; }

    public PublishingPlotFlowGeneration(IServerComponentHost host) : this()
    {
        Host = host;
    }
    public PublishingPlotFlowGeneration()
    {
        // The list is created on every construction path, since the host constructor chains to
        // this one.
        PlotsToDeploy = new List<RDataflowDocument>();
    }
    
    public IEnumerable<RDataflowDocument> GenerateCharts()
    {
        try
        {
            Generate();
        }
        catch (Exception e)
        {
            Host.RaiseErrorEvent(new ErrorInfo(e));
        }

        return PlotsToDeploy;
    }

    protected virtual void Generate()
    {
        PlotsToDeploy.Add(GenerateChartApi("LineChart", PlotType.Line));
        PlotsToDeploy.Add(GenerateChartApi("PieChart", PlotType.Pie));
        // BarChart uses PlotType.Histogram, which charts RequestTime.
        PlotsToDeploy.Add(GenerateChartApi("BarChart", PlotType.Histogram));
    }

    private RDataflowDocument GenerateChartApi(string resource, PlotType plotType)
    {
        var plot = new RDataflowDocument();
        AddActionsToGraph(plot, resource, plotType);
        // Maps are added after the actions, because the map wrapper is given the document as it
        // has been filled so far.
        AddMapsToGraph(plot, plotType);

        return plot;
    }

    private void AddMapsToGraph(RDataflowDocument plot, PlotType plotType)
    {
        var plotmapGenerationWrapper = new PlotMapsGenerationWrapper(plot, plotType);
        IHasMappingInfo hasMappingInfo = plotmapGenerationWrapper;
        var mapGeneration = new PlotMapsGeneration(hasMappingInfo, false);
        var mapList = mapGeneration.GetMapList();
        plot.Maps.AddRange(mapList);
    }

    private void AddActionsToGraph(RDataflowDocument graphDoc, string resource, PlotType plotType)
    {
        var actionGenerationPublishingGraphs = new ActionGenerationPublishingGraphs(Host);
        graphDoc.Actions.AddRange(actionGenerationPublishingGraphs.GetActions(resource, plotType));
    }
}
