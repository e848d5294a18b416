/*
 * Supplies the Excel-source version of the profile and quality generator. The profiling and
 * quality builders get the item data cast to the Excel source type, the output path and the host.
 * They return the flow documents or pass-through action that the base class combines into one
 * saved job.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Localization;

namespace Selmerel.DataTransfer
{
    public class CatalogQualityAndProfileGeneratorExcel : CatalogQualityAndProfileGenerator
    {
        /// <summary>
        /// Same host the base constructor receives, stored so it can be passed to the builders.
        /// </summary>
        private readonly IServerComponentHost _ServerComponentHost;
        protected override CatalogArtifactType SupportedArtifactType
        {
            get { return CatalogArtifactType.ExcelSource; }
        }

        public CatalogQualityAndProfileGeneratorExcel(IServerComponentHost host) : base(host)
        {
            _ServerComponentHost = host;
        }
        
        // For Profiling
        protected override DataflowDocument BuildProfilingFlow(IFlowItemData flowItemData, string profilePath)
        {
            // _ServerComponentHost is assigned in the constructor, so every builder here gets
            // the server host.
            DataProfilingCatalogBuilderExcel profilingHelper = new DataProfilingCatalogBuilderExcel(
                (DataflowItemDataSourceExcel)flowItemData, profilePath, _ServerComponentHost);

            return profilingHelper.GenerateDocument();
        }
        // For Data Quality
        protected override DataflowDocument BuildDataQualityFlow(IFlowItemData itemData, ResourceCatalogArtifact artifact,
            string qualityOutputPath)
        {
            // The cast throws InvalidCastException when the shared action's item data is not an
            // Excel source.
            var dataItemData = (DataflowItemDataSourceExcel)itemData;
            var dataQualityCatalogBuilder =
                new DataQualityCatalogBuilderExcel(dataItemData, artifact,qualityOutputPath, _ServerComponentHost);

            return dataQualityCatalogBuilder.GenerateDocument();
        }
        
        /// <summary>
        /// Builds an Excel quality builder but returns only its pass-through action instead of a
        /// whole quality document.
        /// </summary>
        public override FlowDocumentItemAction BuildPassThruAction(IFlowItemData flowItemData,
            ResourceCatalogArtifact artifact, string qualityOutputPath)
        {
            var dataItemData = (DataflowItemDataSourceExcel)flowItemData;
            var dataQualityCatalogBuilder =
                new DataQualityCatalogBuilderExcel(dataItemData, artifact,qualityOutputPath, _ServerComponentHost);

            return dataQualityCatalogBuilder.GeneratePassThruAction();
        }
    }

}
