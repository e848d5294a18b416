using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows;

namespace Selmerel.Transfer;

/// <summary>
/// Responsible for building a new RDataflowdocument which contains Rest elements which
/// signify new rest request and rest response actions. Creates maps between subsequent actions
/// </summary>
public class PlotBuilder : IGeneratePlot
{
    private IServerComponentHost Host;
    public IHasPlotInfo PlotInfo { get;}

    public PlotBuilder(IServerComponentHost host, IHasPlotInfo graphsFlowGeneration)
    {
        Host = host;
        PlotInfo = graphsFlowGeneration;
    }

    public RDataflowDocument GeneratePlot()
    {
        var graphDoc = new RDataflowDocument();
        graphDoc.Actions.AddRange(new PlotActionGeneration(Host, PlotInfo).GetActions());
        graphDoc.Maps.AddRange(new PlotMapsGeneration(PlotInfo, true).GetMapList());

        return graphDoc;
    }
}
