/*
 * Supplies the database-source version of the profile and quality generator. Each builder gets the
 * item data cast to the database source type, the output path and the server host. Each returns
 * the flow document or pass-through action that the base class combines and runs.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Localization;

namespace Selmerel.DataTransfer
{
    public class CatalogQualityAndProfileGeneratorDatabase : CatalogQualityAndProfileGenerator
    {
        /// <summary>
        /// The same host the base constructor receives, kept here so it can be handed to every
        /// builder.
        /// </summary>
        private readonly IServerComponentHost _ServerComponentHost;
        protected override CatalogArtifactType SupportedArtifactType
        {
            get { return CatalogArtifactType.DatabaseSource; }
        }

        public CatalogQualityAndProfileGeneratorDatabase(IServerComponentHost host) : base(host)
        {
            _ServerComponentHost = host;
        }
        
        // For Profiling
        protected override DataflowDocument BuildProfilingFlow(IFlowItemData flowItemData, string profilePath)
        {
            // The cast throws InvalidCastException when the shared action's item data is not a
            // database source.
            DataProfilingCatalogBuilderDatabase profilingHelper = new DataProfilingCatalogBuilderDatabase(
                (DataflowItemDataSourceDatabase)flowItemData, profilePath, _ServerComponentHost);

            return profilingHelper.GenerateDocument();
        }
        // For Data Quality
        protected override DataflowDocument BuildDataQualityFlow(IFlowItemData itemData, ResourceCatalogArtifact artifact,
            string qualityOutputPath)
        {
            var dataItemData = (DataflowItemDataSourceDatabase)itemData;
            var dataQualityCatalogBuilder =
                new DataQualityCatalogBuilderDatabase(dataItemData, artifact, qualityOutputPath, _ServerComponentHost);

            return dataQualityCatalogBuilder.GenerateDocument();
        }

        /// <summary>
        /// Builds a database quality builder but returns only its pass-through action, not a whole
        /// quality document.
        /// </summary>
        public override FlowDocumentItemAction BuildPassThruAction(IFlowItemData flowItemData,
            ResourceCatalogArtifact artifact, string qualityOutputPath)
        {
            var dataItemData = (DataflowItemDataSourceDatabase)flowItemData;
            var dataQualityCatalogBuilder =
                new DataQualityCatalogBuilderDatabase(dataItemData, artifact, qualityOutputPath, _ServerComponentHost);

            return dataQualityCatalogBuilder.GeneratePassThruAction();
        }
    }
}
