using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer;

/// <summary>
/// Abstract class which generates metric (text responses) REST APIs for publishing api analytics.
/// </summary>
public abstract class PublishingMetricFlowGeneration
{
    protected IServerComponentHost Host { get; }

    public PublishingMetricFlowGeneration(IServerComponentHost host)
    {
        Host = host;
    }
    
    /// <summary>
    /// Returns null when generation throws; the error is reported through the host instead of being
    /// rethrown, so callers must handle a null document.
    /// </summary>
    public RDataflowDocument GenerateMetric()
    {
        RDataflowDocument metricDocument = null;

        try
        {
            metricDocument = GenerateFlow();
        }
        catch (Exception e)
        {
            Host.RaiseErrorEvent(new ErrorInfo(e));
        }

        return metricDocument;
    }

    /// <summary>
    /// Actions are added before maps are built, because the map generation reads the actions
    /// already on the document.
    /// </summary>
    protected virtual RDataflowDocument GenerateFlow()
    {
        var generatedFlow = new RDataflowDocument();

        generatedFlow.Actions.AddRange(GetActions());

        var mappingInfo = new PlotMapsGenerationWrapper(generatedFlow);
        IHasMappingInfo hasMappingInfo = mappingInfo;
        var mapGeneration = new PlotMapsGeneration(hasMappingInfo, false);
        generatedFlow.Maps.AddRange(mapGeneration.GetMapList());

        return generatedFlow;
    }
    
    /// <summary>
    /// Each subclass supplies the resource name, query text and display properties through
    /// GetMetricGenerationInfo.
    /// </summary>
    protected virtual IEnumerable<FlowDocumentItemAction> GetActions()
    {
        return new ActionGenerationPublishingMetrics(Host,GetMetricGenerationInfo()).GetActions();
    }

    /// <summary>
    /// Based on the type of metric build the necessary properties required
    /// for execution of the db query
    /// </summary>
    /// <returns></returns>
    protected abstract MetricGenerationInfo GetMetricGenerationInfo();
}
