/*
 * Supplies the report-model variant of the catalog quality and profile generator. It reports
 * QualityAndProfileReportModel as its artifact type and fills the base class's build hooks by
 * passing the flow item data, output path and stored host to report-model builders. Profiling goes
 * to DataProfilingCatalogBuilderReportModel. The quality flow and the pass-through action both use
 * DataQualityCatalogBuilderReportModel and differ only in which generate method they call.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer;

public class CatalogQualityAndProfileGeneratorReportModel : CatalogQualityAndProfileGenerator
{
    private readonly IServerComponentHost _ServerComponentHost;

    protected override CatalogArtifactType SupportedArtifactType => CatalogArtifactType.QualityAndProfileReportModel;
    
    public CatalogQualityAndProfileGeneratorReportModel(IServerComponentHost host) : base(host)
    {
        _ServerComponentHost = host;
    }

    /// <summary>
    /// Leaves _ServerComponentHost null, so every builder this instance creates receives a null
    /// host.
    /// </summary>
    public CatalogQualityAndProfileGeneratorReportModel()
    {
    }    
    
    protected override DataflowDocument BuildProfilingFlow(IFlowItemData flowItemData, 
        string profilePath)
    {
        DataProfilingCatalogBuilderReportModel builder = new(
                (DataflowItemDataUd)flowItemData, 
                profilePath, 
                _ServerComponentHost
        );

        return builder.GenerateDocument();
    }

    protected override DataflowDocument BuildDataQualityFlow(
        IFlowItemData flowItemData, 
        ResourceCatalogArtifact artifact,
        string qualityOutputPath)
    {
        // The cast throws InvalidCastException for any IFlowItemData that is not a
        // DataflowItemDataUd; the other two hooks cast the same way.
        var data = (DataflowItemDataUd)flowItemData;
        DataQualityCatalogBuilderReportModel builder = new(data, artifact, 
            qualityOutputPath, _ServerComponentHost);

        return builder.GenerateDocument();
    }
    
    public override FlowDocumentItemAction BuildPassThruAction(
        IFlowItemData flowItemData, 
        ResourceCatalogArtifact artifact, 
        string qualityOutputPath)
    {
        var data = (DataflowItemDataUd)flowItemData;
        DataQualityCatalogBuilderReportModel builder = new(data, artifact, qualityOutputPath, _ServerComponentHost);
        return builder.GeneratePassThruAction();
    }
}
