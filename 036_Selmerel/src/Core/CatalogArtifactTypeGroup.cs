/*
 * Fixed lists of artifact types, grouped by the kind of flow allowed to use them. The four file
 * and database source types appear in every list except the AI flow list.
 */
namespace Selmerel.Core
{
    public static class CatalogArtifactTypeGroup
    {
        /// <summary>
        /// Dataflows add endpoints, subflows and report models to the four source types, but not
        /// dataflows or workflows.
        /// </summary>
        public static readonly CatalogArtifactType[] CatalogSupportedDocumentForDataflow =
        [
            CatalogArtifactType.ExcelSource,
            CatalogArtifactType.DelimitedSource,
            CatalogArtifactType.DatabaseSource,
            CatalogArtifactType.FixedLengthSource,
            CatalogArtifactType.ApiEndpoint,
            CatalogArtifactType.Subflow,
            CatalogArtifactType.ReportModel
        ];

        /// <summary>
        /// Workflows can use other dataflows and workflows, but unlike dataflows they take no
        /// endpoints, subflows or report models.
        /// </summary>
        public static readonly CatalogArtifactType[] CatalogSupportedDocumentForWorkflow =
        [
            CatalogArtifactType.ExcelSource,
            CatalogArtifactType.DelimitedSource,
            CatalogArtifactType.DatabaseSource,
            CatalogArtifactType.FixedLengthSource,
            CatalogArtifactType.Dataflow,
            CatalogArtifactType.Workflow
        ];

        /// <summary>
        /// It can be configured to take any existing source (opposed to the list of source available in Subflows as of now)
        /// </summary>
        public static readonly CatalogArtifactType[] CatalogSupportedDocumentForSubflow =
        [
            CatalogArtifactType.ExcelSource,
            CatalogArtifactType.DelimitedSource,
            CatalogArtifactType.DatabaseSource,
            CatalogArtifactType.FixedLengthSource
        ];

        /// <summary>
        /// The widest list: the four source types plus endpoints, subflows, dataflows and
        /// workflows, but no report models.
        /// </summary>
        public static readonly CatalogArtifactType[] CatalogSupportedDocumentForAPI =
        [
            CatalogArtifactType.ExcelSource,
            CatalogArtifactType.DelimitedSource,
            CatalogArtifactType.DatabaseSource,
            CatalogArtifactType.FixedLengthSource,
            CatalogArtifactType.ApiEndpoint,
            CatalogArtifactType.Subflow,
            CatalogArtifactType.Dataflow,
            CatalogArtifactType.Workflow
        ];

        /// <summary>
        /// AI flows take agents, dataflows and workflows only, with no source types at all.
        /// </summary>
        public static readonly CatalogArtifactType[] CatalogSupportedDocumentForAiFlow =
        [
            CatalogArtifactType.AiAgent,
            CatalogArtifactType.Dataflow,
            CatalogArtifactType.Workflow
        ];
    }
}
