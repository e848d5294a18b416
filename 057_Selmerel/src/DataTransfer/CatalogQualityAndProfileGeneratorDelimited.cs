/*
 * Supplies the delimited-file version of the profile and quality generator. Every builder gets the
 * item data cast to the delimited source type, the output path and the server host. Each returns
 * the flow document or pass-through action that the base class merges and runs.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Localization;

namespace Selmerel.DataTransfer;

public class CatalogQualityAndProfileGeneratorDelimited : CatalogQualityAndProfileGenerator
{
    /// <summary>
    /// The same host as the base constructor's, stored so it can be passed to the builders.
    /// </summary>
    private readonly IServerComponentHost _ServerComponentHost;

    protected override CatalogArtifactType SupportedArtifactType
    {
        get { return CatalogArtifactType.DelimitedSource; }
    }

    public CatalogQualityAndProfileGeneratorDelimited(IServerComponentHost host) : base(host)
    {
        _ServerComponentHost = host;
    }

    // For Profiling

    protected override DataflowDocument BuildProfilingFlow(
        IFlowItemData flowItemData, string profilePath)
    {
        // _ServerComponentHost is assigned in the constructor, so the builder gets the generator's
        // host.
        var profilingHelper = 
            new DataProfilingCatalogBuilderDelimited((DataflowItemDataSourceDelimited)flowItemData,
                profilePath, _ServerComponentHost);

        return profilingHelper.GenerateDocument();
    }

    // For Data Quality
    protected override DataflowDocument BuildDataQualityFlow( IFlowItemData itemData,
        ResourceCatalogArtifact artifact, string qualityOutputPath)
    {
        // The cast throws InvalidCastException when the item data is not a delimited source.
        var dataItemData = (DataflowItemDataSourceDelimited)itemData;
        var dataQualityCatalogBuilder =
            new DataQualityCatalogBuilderDelimited(dataItemData, artifact,
                qualityOutputPath, _ServerComponentHost);
        
        return dataQualityCatalogBuilder.GenerateDocument();
    }

    /// <summary>
    /// Builds a delimited quality builder but returns only its pass-through action, not a whole
    /// quality document.
    /// </summary>
    public override FlowDocumentItemAction BuildPassThruAction(IFlowItemData flowItemData,
        ResourceCatalogArtifact artifact, string qualityOutputPath)
    {
        var dataItemData = (DataflowItemDataSourceDelimited)flowItemData;
        var dataQualityCatalogBuilder =
            new DataQualityCatalogBuilderDelimited(dataItemData, artifact, qualityOutputPath, _ServerComponentHost);

        return dataQualityCatalogBuilder.GeneratePassThruAction();
    }
}
