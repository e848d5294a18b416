/*
 * Supplies the fixed-length-source version of the profile and quality generator. The builders get
 * the item data cast to the fixed source type, the output path and the host. They return the flow
 * documents or pass-through action that the base class merges, saves and runs.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Localization;

namespace Selmerel.DataTransfer
{
    public class CatalogQualityAndProfileGeneratorFixed : CatalogQualityAndProfileGenerator
    {
        /// <summary>
        /// Same host as the base constructor's when the host constructor is used.
        /// </summary>
        private readonly IServerComponentHost _ServerComponentHost;
        protected override CatalogArtifactType SupportedArtifactType
        {
            get { return CatalogArtifactType.FixedLengthSource; }
        }

        public CatalogQualityAndProfileGeneratorFixed(IServerComponentHost host) : base(host)
        {
            _ServerComponentHost = host;
        }

        /// <summary>
        /// Chains to the base parameterless constructor, so the base class's host and scheduled job
        /// manager stay null as well.
        /// </summary>
        public CatalogQualityAndProfileGeneratorFixed()
        {
            
        }
        
        // For Profiling
        protected override DataflowDocument BuildProfilingFlow(IFlowItemData flowItemData, string profilePath)
        {
            // _ServerComponentHost is assigned only by the host constructor; the parameterless
            // constructor leaves it null.
            DataProfilingCatalogBuilderFixed profilingHelper = new DataProfilingCatalogBuilderFixed(
                (DataflowItemDataSourceFixed)flowItemData, profilePath, _ServerComponentHost);

            return profilingHelper.GenerateDocument();
        }
        
        // For Data Quality
        protected override DataflowDocument BuildDataQualityFlow(IFlowItemData itemData, ResourceCatalogArtifact artifact,
            string qualityOutputPath)
        {
            // The cast throws InvalidCastException when the item data is not a fixed-length
            // source; the quality builder used here is the FixedLength one.
            var dataItemData = (DataflowItemDataSourceFixed)itemData;
            var dataQualityCatalogBuilder =
                new DataQualityCatalogBuilderFixedLength(dataItemData, artifact,qualityOutputPath, _ServerComponentHost);

            return dataQualityCatalogBuilder.GenerateDocument();
        }

        /// <summary>
        /// Builds a fixed-length quality builder but returns only its pass-through action, not a
        /// whole document.
        /// </summary>
        public override FlowDocumentItemAction BuildPassThruAction(IFlowItemData flowItemData,
            ResourceCatalogArtifact artifact, string qualityOutputPath)
        {
            var dataItemData = (DataflowItemDataSourceFixed)flowItemData;
            var dataQualityCatalogBuilder =
                new DataQualityCatalogBuilderFixedLength(dataItemData, artifact,qualityOutputPath, _ServerComponentHost);

            return dataQualityCatalogBuilder.GeneratePassThruAction();
        }
    }
}
